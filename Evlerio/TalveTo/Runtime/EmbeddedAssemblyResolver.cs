/*
 * Loads a second assembly that the executing assembly carries as a manifest resource, and hands it
 * to the runtime when an assembly fails to resolve by name. The static constructor looks for a
 * resource whose name equals the executing assembly's simple name. It decodes that resource with
 * ResourceDecoder.Decode and loads the bytes. AddAssemblyResolver hooks AppDomain.AssemblyResolve,
 * and the handler returns the loaded assembly for any requested name that matches one of its
 * resource names.
 */
#region Using directives

using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;

#endregion

namespace TalveTo.Runtime
{
    class EmbeddedAssemblyResolver
    {
        private static Assembly _localAssembly;

        static EmbeddedAssemblyResolver()
        {
            if (_localAssembly == null)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();

                string resourceName = executingAssembly.GetName().Name;

                foreach (string res in executingAssembly.GetManifestResourceNames())
                {
                    // Only an exact name match is decoded. With no match, _localAssembly stays
                    // null and the resolve handler returns null for every request.
                    if (resourceName == res)
                    {
                        Stream ioStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);

                        // decode the resource into a serialized assembly
                        byte[] rawAssembly = ResourceDecoder.Decode(ioStream);

                        // load the assembly from rawdata (byte[])
                        _localAssembly = Assembly.Load(rawAssembly);

                        return;
                    }
                }
            }
        }

        #region Assembly resolver...

        internal static void AddAssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve +=
                new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs e)
        {
            // locate all embedded dlls
            if (_localAssembly != null)
            {
                string[] embeddedFilenames = _localAssembly.GetManifestResourceNames();

                foreach (String embeddedFilename in embeddedFilenames)
                {
                    // e.Name is the full display name of the requested assembly, so a match needs
                    // a resource named with exactly that string.
                    if (embeddedFilename == e.Name)
                    {
                        return _localAssembly;
                    }
                }
            }

            return null;
        }

        #endregion
    }
}
