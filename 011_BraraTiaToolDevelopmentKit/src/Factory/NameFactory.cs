using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Factory {
    /// <summary>
    /// Class for generating class from name.
    /// </summary>
    /// <seealso cref="BraraTia.ToolDevelopmentKit.Factory.INameFactory{TObject}" />
    public abstract class NameFactory<TObject> : INameFactory<TObject> {
        /// <summary>
        /// Method to pass object that creates object from name.
        /// </summary>
        protected delegate TObject CreateMethod();

        /// <summary>
        /// Filled once by the constructor and never changed afterwards.
        /// </summary>
        private readonly IDictionary<string, CreateMethod> dictionary = new Dictionary<string, CreateMethod>();

        /// <summary>
        /// Initializes instance.
        /// </summary>
        public NameFactory() {
            // This calls the abstract method from the base constructor, so an override runs before
            // the derived class's own constructor body and field initializers. BuildDictionary
            // must not rely on the derived class's state.
            BuildDictionary(dictionary);
        }
        /// <summary>
        /// Builds dictionary.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        protected abstract void BuildDictionary(IDictionary<string, CreateMethod> dictionary);

        /// <summary>
        /// Creates instance.
        /// </summary>
        /// <param name="name">The name that is set in dictionary.</param>
        /// <returns>
        /// Created instance.
        /// </returns>
        public TObject Create(string name) {
            CreateMethod method;
            // An unknown name fails the argument check before any instance is created. A null name
            // throws from Dictionary.TryGetValue.
            Ensure.Argument.True(dictionary.TryGetValue(name, out method));
            // Each call runs the factory method again, so every Create returns a new object.
            return method();
        }
        object INameFactory.Create(string name) {
            return Create(name);
        }
    }
}
