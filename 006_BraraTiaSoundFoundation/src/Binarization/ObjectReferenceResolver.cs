using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Binarization
{
    /// <summary>
    /// Keeps one ObjectReference per written object (by identity, made on first request so a
    /// reference can point forward), the elements found by tag, and the reserved address slots
    /// that are committed once every address is known.
    /// </summary>
    internal class ObjectReferenceResolver
    {
        private readonly Dictionary<object, ObjectReference> references =
            new Dictionary<object, ObjectReference>(new IdentityComparer());
        private readonly Dictionary<string, DomObject> taggedObjects = new Dictionary<string, DomObject>();
        private readonly List<AddressWriter> commiters = new List<AddressWriter>();

        /// <summary>
        /// Returns null for null.
        /// </summary>
        public ObjectReference GetObjectReference(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            ObjectReference reference;
            if (!this.references.TryGetValue(obj, out reference))
            {
                reference = new ObjectReference() { Object = obj };
                this.references.Add(obj, reference);
            }

            return reference;
        }

        /// <summary>
        /// The element with the tag that was pushed last, or null.
        /// </summary>
        public DomObject GetDomObject(string tag)
        {
            DomObject obj;
            return this.taggedObjects.TryGetValue(tag, out obj) ? obj : null;
        }

        public void RegisterDomObject(string tag, DomObject obj)
        {
            this.taggedObjects[tag] = obj;
        }

        public void RegisterAddressCommiter(AddressWriter commiter)
        {
            Ensure.Argument.NotNull(commiter);
            this.commiters.Add(commiter);
        }

        public void Commit(DomWriterContext context)
        {
            foreach (AddressWriter commiter in this.commiters)
            {
                commiter.Commit(context);
            }

            this.commiters.Clear();
        }

        private class IdentityComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return object.ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
