namespace BraraTia.ToolDevelopmentKit
{
    public static class SettableUtility
    {
        /// <summary>
        /// Copies source into destination when both are present; a null on either side does nothing.
        /// </summary>
        public static void TrySet(this object source, ISettable destination)
        {
            if (source != null && destination != null)
            {
                destination.Set(source);
            }
        }
    }
}
