using System;
using System.Reflection;

namespace BraraTia.SoundFoundation.Core.Reflection
{
    /// <summary>
    /// Reads the title and copyright an assembly declares; an assembly without the attribute gives
    /// its simple name (title) or an empty string (copyright).
    /// </summary>
    public static class AssemblyEx
    {
        public static string GetTitle(Assembly assembly)
        {
            if (assembly == null) { throw new ArgumentNullException("assembly"); }
            var attribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
            return attribute != null ? attribute.Title : assembly.GetName().Name;
        }

        public static string GetCopyright(Assembly assembly)
        {
            if (assembly == null) { throw new ArgumentNullException("assembly"); }
            var attribute = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
            return attribute != null ? attribute.Copyright : string.Empty;
        }
    }
}
