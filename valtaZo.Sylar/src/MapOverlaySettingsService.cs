/*
 * Lazily creates and caches one settings object per overlay settings type for each map, recording
 * whether that map is the main map.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// Keeps one settings object of each overlay settings type per map.
    /// </summary>
    public class MapOverlaySettingsService : IMapOverlaySettingsService
    {
        /// <summary>
        /// ConditionalWeakTable keys the cache by Map without keeping maps alive.
        /// </summary>
        private readonly ConditionalWeakTable<Map, Dictionary<Type, IMapOverlaySettings>> _settings = new ConditionalWeakTable<Map, Dictionary<Type, IMapOverlaySettings>>();
        private readonly Root _root;

        public MapOverlaySettingsService(Root root)
        {
            _root = root;
        }

        public T GetSettings<T>(Map map) where T : IMapOverlaySettings, new()
        {
            var settingsOfMap = _settings.GetOrCreateValue(map);
            if (!settingsOfMap.TryGetValue(typeof(T), out var settings))
            {
                // IsMainMap is set only at creation; later changes of MainMap do not update it.
                settings = new T { IsMainMap = map == _root.MainMap };
                settingsOfMap.Add(typeof(T), settings);
            }
            return (T)settings;
        }
    }
}
