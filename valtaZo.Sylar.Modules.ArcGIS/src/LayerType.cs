namespace valtaZo.Sylar.Modules.ArcGIS
{
    /// <summary>
    /// The kind of service a layer reads; an ArcGIS tiled map service unless set.
    /// </summary>
    public enum LayerType
    {
        ArcGISTiledLayer,
        FeatureLayer,
        WmtsLayer
    }
}
