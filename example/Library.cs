// The host's part: what the library level's scene file holds.
using UnityEngine;

namespace MuseumHost
{
    public static class Library
    {
        public static void Build(World world, string level) { }
    }
}
