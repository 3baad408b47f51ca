/*
 * Registers four primitive animation kinds with the name-and-type factory, so callers can make an
 * empty animation either from a name string or from the value type it animates. Type keys are
 * value types such as float and Transform, not the animation interfaces.
 */
using BraraTia.ToolDevelopmentKit.Factory;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    public class PrimitiveAnimationFactory : NameTypeFactory<IPrimitiveAnimation>, IPrimitiveAnimationFactory
    {
        /// <summary>
        /// Runs once from the base constructor. Each Register call must use a name and a type not
        /// yet added, because a repeated key makes Dictionary.Add throw.
        /// </summary>
        protected override void BuildDictionary(
            System.Collections.Generic.IDictionary<string, CreateMethod> nameDictionary,
            System.Collections.Generic.IDictionary<System.Type, CreateMethod> typeDictionary)
        {
            Register(
                nameDictionary,
                typeDictionary,
                "FloatAnimation",
                typeof(float),
                () => new FloatAnimation());

            Register(
                nameDictionary,
                typeDictionary,
                "IntAnimation",
                typeof(int),
                () => new IntAnimation());

            Register(
                nameDictionary,
                typeDictionary,
                "TransformAnimation",
                typeof(Transform),
                () => new TransformAnimation());

            Register(
                nameDictionary,
                typeDictionary,
                "Vector3Animation",
                typeof(Vector3),
                () => new Vector3Animation());
        }
    }
}
