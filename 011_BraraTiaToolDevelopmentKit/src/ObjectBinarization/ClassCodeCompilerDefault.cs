using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class ClassCodeCompilerDefault : IClassCodeCompiler
    {
        /// <summary>
        /// クラス内で使用する構造体の文字列を取得
        /// </summary>
        /// <param name="classAccessor"></param>
        /// <returns></returns>
        public string ClassStructString(ClassAccessor classAccessor)
        {
            string codeString = String.Empty;
            return codeString;
        }
        /// <summary>
        /// ParseClass関数のソース文字列を取得
        /// </summary>
        /// <param name="classAccessor"></param>
        /// <returns></returns>
        public string ClassImplementString(ClassAccessor classAccessor)
        {
            string codeString = String.Empty;
            return codeString;
        }

        /// <summary>
        /// No bytes are written to stream, and nothing is queued on refQueue.
        /// </summary>
        public void Write(ClassObjectAccessor classObject, ReferencedStream stream,
            ReferenceQueue refQueue)
        {
        }
    }
}
