using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Practices.Prism.Modularity;
using Xunit;

namespace Sylar.Tests.Prism
{
    public class PrismModularityTests
    {
        [Fact]
        public void DirectoryModuleCatalogFindsModulesAndOrdersThemAfterTheirDependency()
        {
            var folder = Path.Combine(Path.GetTempPath(), "prism-modules-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // Module A, which depends on B, is defined first, so only the dependency puts B before it.
                var name = "PrismTestModules" + Guid.NewGuid().ToString("N");
                var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, folder);
                var module = assembly.DefineDynamicModule(name, name + ".dll");
                DefineModule(module, "ModuleA", "A", "B");
                DefineModule(module, "ModuleB", "B", null);
                assembly.Save(name + ".dll");

                var catalog = new DirectoryModuleCatalog { ModulePath = folder };
                catalog.Initialize();

                Assert.Equal(new[] { "B", "A" }, catalog.Modules.Select(m => m.ModuleName));
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        private static void DefineModule(ModuleBuilder module, string typeName, string moduleName, string dependsOn)
        {
            var type = module.DefineType(typeName, TypeAttributes.Public | TypeAttributes.Class);
            type.AddInterfaceImplementation(typeof(IModule));
            type.SetCustomAttribute(new CustomAttributeBuilder(typeof(ModuleAttribute).GetConstructor(Type.EmptyTypes), new object[0],
                new[] { typeof(ModuleAttribute).GetProperty(nameof(ModuleAttribute.ModuleName)) }, new object[] { moduleName }));
            if (dependsOn != null)
                type.SetCustomAttribute(new CustomAttributeBuilder(typeof(ModuleDependencyAttribute).GetConstructor(new[] { typeof(string) }), new object[] { dependsOn }));
            var initialize = type.DefineMethod(nameof(IModule.Initialize), MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot);
            initialize.GetILGenerator().Emit(OpCodes.Ret);
            type.DefineDefaultConstructor(MethodAttributes.Public);
            type.CreateType();
        }
    }
}
