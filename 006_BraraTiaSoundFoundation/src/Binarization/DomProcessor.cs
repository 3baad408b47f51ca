/*
 * Walks a DomElement tree depth first on behalf of one default IDomObjectProcessor. For each
 * element and each child field it runs matching pre-processors, pushes the object onto the shared
 * DomContext, processes it, pops it, then runs matching post-processors. Custom processors come
 * from attributes on the DOM object and are chosen only when the attribute's Target bits overlap
 * the current target and its ProcessorType equals the default processor's runtime type exactly. A
 * matching custom processor replaces the default for that field and stops recursion into a
 * depended object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BraraTia.SoundFoundation.Core;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Binarization
{
    /// <summary>
    /// Carries a single DomObject, which may be null, as event data.
    /// </summary>
    public class DomObjectEventArgs : EventArgs
    {
        public DomObjectEventArgs(DomObject obj)
        {
            this.obj = obj;
        }

        public DomObject Object
        {
            get { return this.obj; }
        }

        private DomObject obj = null;
    }

    internal class DomProcessor
    {
        private DomContext context;

        public DomProcessor(DomContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            this.context = context;
        }

        public IDomContext Context
        {
            get { return this.context; }
        }

        /// <summary>
        /// Checks both arguments for null, then starts the recursive walk at the given element.
        /// </summary>
        public void Run(IDomObjectProcessor objectProcessor, DomElement element)
        {
            Ensure.Argument.NotNull(objectProcessor);
            Ensure.Argument.NotNull(element);

            this.Process(objectProcessor, element);
        }

        /// <summary>
        /// Runs every matching PreProcessorAttribute in attribute order, unlike ProcessField, which
        /// uses only the first match.
        /// </summary>
        protected virtual void PreProcess(
                IDomObjectProcessor objectProcessor,
                DomObject domObject,
                DomAttributeTarget target)
        {
            foreach (var customProcessor in this.GetCustomProcessors<PreProcessorAttribute>(
                    objectProcessor,
                    domObject.GetAttributes<PreProcessorAttribute>(),
                    target)
            )
            {
                customProcessor.Run(domObject, this.context);
            }
        }

        protected virtual void PostProcess(
                IDomObjectProcessor objectProcessor,
                DomObject domObject,
                DomAttributeTarget target)
        {
            foreach (var customProcessor in this.GetCustomProcessors<PostProcessorAttribute>(
                    objectProcessor,
                    domObject.GetAttributes<PostProcessorAttribute>(),
                    target)
            )
            {
                customProcessor.Run(domObject, this.context);
            }
        }

        /// <summary>
        /// Each field is bracketed by its own push and pop, so the context holds this field while
        /// it is processed. Pre- and post-processors for the field run outside that push.
        /// </summary>
        protected virtual void ProcessElement(IDomObjectProcessor objectProcessor, DomElement element)
        {
            foreach (DomElementField field in element.Children)
            {
                this.PreProcess(objectProcessor, field, DomAttributeTarget.FieldValues);

                this.PushContext(field);
                // Depended fields are matched against the Depended target rather than FieldValues.
                // This lets attributes choose separate custom processors for nested objects.
                bool processedByDefault = this.ProcessField(
                        objectProcessor,
                        field,
                        field.IsDepended ?
                                DomAttributeTarget.Depended :
                                DomAttributeTarget.FieldValues);

                // Recursion into a depended object happens only when no custom processor took the
                // field.
                if (processedByDefault && field.IsDepended)
                {
                    if (field.Value == null)
                    {
                        throw new Exception("internal error");
                    }

                    this.Process(objectProcessor, field.DependedObject);
                }

                this.PopContext();
                this.PostProcess(objectProcessor, field, DomAttributeTarget.FieldValues);
            }
        }

        /// <summary>
        /// Returns true when the default path applies. The default processor runs for non-depended
        /// fields only. For a depended field it is skipped and the caller recurses into the
        /// depended object instead. Returns false when a custom processor handled the field.
        /// </summary>
        protected virtual bool ProcessField(
                IDomObjectProcessor objectProcessor,
                DomObject domObject,
                DomAttributeTarget target)
        {
            IDomObjectProcessor customProcessor =
                    this.SearchProcessor(
                            objectProcessor,
                            domObject.GetAttributes<CustomProcessorAttribute>(),
                            target);

            if (customProcessor != null)
            {
                customProcessor.Run(domObject, this.context);
                return false;
            }
            else
            {
                if (domObject.IsDepended)
                {
                    return true;
                }

                objectProcessor.Run(domObject, this.context);
                return true;
            }
        }

        /// <summary>
        /// An element's pre- and post-processors use the Field target, while its children use
        /// FieldValues or Depended. The push and pop must stay paired, or later objects would be
        /// processed with the wrong context.
        /// </summary>
        private void Process(IDomObjectProcessor objectProcessor, DomElement element)
        {
            if (element.Value == null)
            {
                throw new ArgumentException("invalid DomElement. DomElement.Object must not be null.");
            }

            this.PreProcess(objectProcessor, element, DomAttributeTarget.Field);
            this.PushContext(element);
            this.ProcessElement(objectProcessor, element);
            this.PopContext();
            this.PostProcess(objectProcessor, element, DomAttributeTarget.Field);
        }

        private void PushContext(DomObject obj)
        {
            this.context.Push(obj);
        }

        private void PopContext()
        {
            this.context.Pop();
        }

        /// <summary>
        /// Matches on exact type equality, so a custom processor registered for a base processor
        /// type is not picked for a derived one.
        /// </summary>
        private IDomObjectProcessor SearchProcessor<TAttribute>(
            IDomObjectProcessor               objectProcessor,
            IEnumerable<TAttribute>           customProcessors,
            DomAttributeTarget                target)
        where TAttribute : ProcessorAttribute
        {
            System.Type processorType = objectProcessor.GetType();
            foreach (var attribute in customProcessors)
            {
                if ((attribute.Target & target) == 0)
                {
                    continue;
                }

                if (attribute.ProcessorType != processorType)
                {
                    continue;
                }

                return attribute.CustomProcessor;
            }

            return null;
        }

        /// <summary>
        /// Matches are yielded lazily, so each attribute's CustomProcessor is fetched only as the
        /// caller's loop reaches it.
        /// </summary>
        private IEnumerable<IDomObjectProcessor> GetCustomProcessors<TAttribute>(
            IDomObjectProcessor               objectProcessor,
            IEnumerable<TAttribute>           customProcessors,
            DomAttributeTarget                target)
        where TAttribute : ProcessorAttribute
        {
            IDomObjectProcessor obj;
            System.Type processorType = objectProcessor.GetType();
            foreach (var attribute in customProcessors)
            {
                if ((attribute.Target & target) == 0)
                {
                    continue;
                }

                if (attribute.ProcessorType != processorType)
                {
                    continue;
                }

                obj = attribute.CustomProcessor;
                yield return obj;
            }
        }
    }
}
