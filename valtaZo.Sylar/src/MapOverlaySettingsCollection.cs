/*
 * Serializable list of map overlay settings, with no members of its own.
 */
using System;
using System.Collections.Generic;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    [Serializable]
    public class MapOverlaySettingsCollection : List<MapOverlaySettings>
    {
    }
}
