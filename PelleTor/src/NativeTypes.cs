/*
 * Opaque native types behind the wrapper handles; only pointers to them are used.
 */
namespace PelleTor
{
    internal struct Selvatro3DProject { }
    internal struct SelvatroTIN { }
    internal struct CSelvatroPoints { }
    internal struct SelvatroLinework { }
    internal struct SelvatroLocalization { }
}

namespace PelleTor.ATL
{
    internal struct NativeString { }
}

namespace PelleTor.Extensions
{
    /// <summary>Home of the PelleTor.Extensions namespace, which 012 imports without calling any member of it.</summary>
    public static class ProjectExtensions { }
}
