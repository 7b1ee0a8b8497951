/*
 * Lists how a layer connection can authenticate; None is the default value.
 */
namespace valtaZo.Sylar.Modules.ArcGIS
{
    public enum AuthenticationMethod
    {
        None,
        Basic,
        OAuth2,
        Token
    }
}
