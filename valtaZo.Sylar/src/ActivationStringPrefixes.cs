namespace valtaZo.Sylar
{
    /// <summary>
    /// Prefixes of the strings that name an entity to activate, e.g. "Site:Pit A".
    /// </summary>
    public static class ActivationStringPrefixes
    {
        public static readonly string Site = "Site:";
    }
}
