/*
 * Exposes one public, read-only web address constant to other code.
 */
using System;

namespace valtaZo.Sylar.Infrastructure
{
    public static class SylarConstants
    {
        public static readonly Uri ValtazoUri = new Uri("http://www.valtazo.se/");
    }
}
