/*
 * Looks up localized strings embedded in an assembly's .resources data, keyed by the requesting
 * type's full name plus a key. Get keeps one ResourceManager per assembly in the cache and creates
 * it on first use. To create it, the manifest resource names are scanned for one ending in
 * EndString2. That suffix is stripped off to get the name prefix, and EndString1 is then appended
 * to form the manager's base name.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Reflection;
using System.IO;


namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// This class provides methods to get embedded resources.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Only the static constructor reads this field, so changing it later does not change
        /// EndString1 or EndString2.
        /// </summary>
        private static string BaseName = ".resources.Strings";

        private static Dictionary<Assembly, ResourceManager> cache;

        public static string EndString1 { get; set; }

        public static string EndString2 { get; set; }

        static Strings()
        {
            EndString1 = BaseName + ".Strings";
            EndString2 = BaseName + ".Strings.resources";
            cache = new Dictionary<Assembly, ResourceManager>();
        }

        /// <summary>
        /// Return a string using the type to specify the assembly and using the key to specify the target resource.
        /// </summary>
        /// <param name="type">Type used to specify an assembly.</param>
        /// <param name="key">resource Key.</param>
        /// <returns>The specified string.</returns>
        public static string Get(Type type, string key)
        {
            Assembly asm = System.Reflection.Assembly.GetAssembly(type);
            // Example: type Foo.Bar with key Title looks up the resource named Foo.Bar.Title;
            // GetString returns null if it is absent.
            string name = type.ToString() + "." + key;

            // A cached manager keeps the base name it was created with, so later changes to
            // EndString1 or EndString2 affect only assemblies not yet cached.
            if (cache.ContainsKey(asm))
            {
                return cache[asm].GetString(name);
            }
            else
            {
                ResourceManager manager = CreateResourceManager(asm);
                cache.Add(asm, manager);
                return manager.GetString(name);
            }
        }

        private static ResourceManager CreateResourceManager(Assembly asm)
        {
            string baseName = GetBaseName(asm) + EndString1;
            ResourceManager manager = new ResourceManager(baseName, asm);
            return manager;
        }

        private static string GetBaseName(Assembly asm)
        {
            string[] fullNames = asm.GetManifestResourceNames();
            Ensure.Argument.True(fullNames.Length >= 1);

            string resName = string.Empty;
            foreach (string name in fullNames)
            {
                if (name.EndsWith(EndString2))
                {
                    resName = name;
                    break;
                }
            }

            /*
             * resName = "ApplicationName" + BaseName + ".Strings.resources"
             */

            Ensure.Argument.True(resName != string.Empty);
            string[] split = new string[] { EndString2 };
            // Example: App.resources.Strings.Strings.resources splits to App. Appending EndString1
            // then gives App.resources.Strings.Strings, which ResourceManager resolves by adding
            // .resources. A name equal to EndString2 alone leaves no entries and fails the next
            // check.
            string[] names = resName.Split(split, StringSplitOptions.RemoveEmptyEntries);

            Ensure.Argument.True(names.Length >= 1);
            return names[0];
        }

        private static ResourceSet CreateResourceSet(Assembly asm)
        {
            string[] names = asm.GetManifestResourceNames();
            // Opens the first listed manifest resource, whatever its name.
            Stream st = asm.GetManifestResourceStream(names[0]);
            ResourceSet set = new ResourceSet(st);

            return set;
        }
    }
}
