/*
 * Defines two identical attribute classes in separate namespaces; each may be applied many times
 * to an assembly, and its constructor ignores the string it receives.
 */
using System.Runtime.Versioning;
using System;

namespace vc.cppcli.attributes.c { 
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    class CppInlineNamespaceAttribute : Attribute { 
        public CppInlineNamespaceAttribute(string ns) { 
        } 
    } 
}

namespace vc.cppcli.attributes.f { 
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    class CppInlineNamespaceAttribute : Attribute { 
        public CppInlineNamespaceAttribute(string ns) { 
        } 
    } 
}
