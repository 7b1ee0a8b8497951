/*
 * Serializable list of per-window settings, stored as one settings value.
 */
using System;
using System.Collections.Generic;

namespace valtaZo.Sylar
{
    [Serializable]
    public class MapToolWindowSettingsCollection : List<MapToolWindowSettings>
    {
    }
}
