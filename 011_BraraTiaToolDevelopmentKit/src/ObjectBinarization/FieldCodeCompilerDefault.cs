namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class FieldCodeCompilerDefault : IFieldCodeCompiler
    {
        /// <summary>
        /// フィールドの値を取得するソース文字列を取得
        /// </summary>
        /// <param name="fieldAccessor"></param>
        /// <returns></returns>
        public virtual string ClassStructString(ClassAccessor classAccessor, FieldAccessor fieldAccessor)
        {
            var codeString = string.Empty;
            return codeString;
        }

        /// <summary>
        /// ParseClass関数内で使用する値を取得するソース文字列を取得
        /// </summary>
        /// <param name="fieldAccessor"></param>
        /// <returns></returns>
        public virtual string ClassImplementString(ClassAccessor classAccessor, FieldAccessor fieldAccessor)
        {
            var codeString = string.Empty;
            return codeString;
        }

        /// <summary>
        /// The stream, the binarizer and both accessors are left untouched.
        /// </summary>
        public virtual void Write(ClassObjectAccessor classObject, FieldObjectAccessor fieldObject,
            ObjectBinarizer binarizer, ReferencedStream stream)
        {
        }
    }
}
