// Stand-in for Prism 4: modules and the directory module catalog, which loads the module assemblies of a
// folder and lists their modules after the modules they depend on.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(string moduleName) { ModuleName = moduleName; }

        public string ModuleName { get; }
    }

    public enum ModuleState { NotStarted, Initialized }

    public class ModuleInfo
    {
        internal Type Type;

        public string ModuleName { get; set; }
        public string ModuleType { get; set; }
        public Collection<string> DependsOn { get; } = new Collection<string>();
        public ModuleState State { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
        void Initialize();
    }

    public class DirectoryModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public string ModulePath { get; set; }

        public IEnumerable<ModuleInfo> Modules => _modules;

        public void Initialize()
        {
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.Location != "")
                .Select(a => Path.GetFileName(a.Location)), StringComparer.OrdinalIgnoreCase);
            var found = new List<ModuleInfo>();
            // Assemblies are loaded into the current domain with LoadFrom; Prism 4 inspects the
            // folder in a separate domain with reflection-only loading and leaves the actual
            // loading to its module manager.
            foreach (var file in Directory.GetFiles(ModulePath, "*.dll").Where(f => !loaded.Contains(Path.GetFileName(f))))
            {
                Assembly assembly;
                try { assembly = Assembly.LoadFrom(file); }
                catch (BadImageFormatException) { continue; }
                foreach (var type in assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(IModule).IsAssignableFrom(t)))
                {
                    var info = new ModuleInfo { Type = type, ModuleType = type.AssemblyQualifiedName, ModuleName = type.GetCustomAttribute<ModuleAttribute>()?.ModuleName ?? type.Name };
                    foreach (var dependency in type.GetCustomAttributes<ModuleDependencyAttribute>()) info.DependsOn.Add(dependency.ModuleName);
                    found.Add(info);
                }
            }

            // Prism 4 reports duplicate names and cyclic dependencies with its own
            // DuplicateModuleException and CyclicDependencyFoundException; here they throw
            // ArgumentException and InvalidOperationException.
            var byName = found.ToDictionary(m => m.ModuleName);
            var visiting = new HashSet<ModuleInfo>();
            _modules.Clear();
            void Visit(ModuleInfo module)
            {
                if (_modules.Contains(module)) return;
                if (!visiting.Add(module)) throw new InvalidOperationException("Cyclic module dependency: " + module.ModuleName);
                foreach (var name in module.DependsOn)
                    Visit(byName.TryGetValue(name, out var dependency) ? dependency : throw new InvalidOperationException($"Module {module.ModuleName} depends on the missing module {name}"));
                _modules.Add(module);
            }
            found.ForEach(Visit);
        }
    }
}
