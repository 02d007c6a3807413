// The host's part: what the rooms' scene files hold (walls, doors, artworks, the objects
// SendQuitToScene reaches).
using System;
using System.Linq;
using UnityEngine;

namespace MuseumHost
{
    public static class Rooms
    {
        /// <summary>Each room's artworks by catalogue id (XML/4unity.xml): a picture, then a cut-out model.</summary>
        static readonly string[] Artworks =
        {
            "Hall 1101 1102", "Pastel 1201", "White 1301", "Black_White 1401", "Black 1501", "Animal 1601", "Embroidery 1701",
            "Red 1801", "Very 1901 1902", "VG_GG 2001 2002", "Seenby 2101", "Seenby_2 2201", "Seenby_3 2301 2302",
            "Friends 2401", "Events 2501", "Company 2601"
        };

        /// <summary>A room: a box of walls 40 m wide on the occlusion layer; on the far wall (z = 20) doors to
        /// the rooms before and after it in the config (and the library, in the Hall) and its picture; a
        /// model standing on the right where it has one (the objects the scripts send to when the visitor
        /// leaves are RoomScripts').</summary>
        public static void Build(World world, string level)
        {
            string[] rooms = world.RoomNames.Where(r => r != "Intro" && r != "Mediatheque").ToArray();
            int i = Array.IndexOf(rooms, level);
            if (i < 0) return;
            foreach (var (c, s) in new[] { (new Vector3(0, 4, 20.2f), new Vector3(40, 8, 0.4f)), (new Vector3(0, 4, -20.2f), new Vector3(40, 8, 0.4f)),
                                           (new Vector3(20.2f, 4, 0), new Vector3(0.4f, 8, 40)), (new Vector3(-20.2f, 4, 0), new Vector3(0.4f, 8, 40)) })
                World.Box("Wall", c, s).layer = World.OcclusionLayer;
            World.Box(rooms[(i + rooms.Length - 1) % rooms.Length], new Vector3(-12, 2.6f, 19.85f), new Vector3(3, 5, 0.3f)).tag = "Door";
            World.Box(rooms[(i + 1) % rooms.Length], new Vector3(12, 2.6f, 19.85f), new Vector3(3, 5, 0.3f)).tag = "Door";
            if (level == "Hall") World.Box("Mediatheque", new Vector3(4, 2.6f, 19.85f), new Vector3(3, 5, 0.3f)).tag = "Door";
            string[] ids = Artworks.Select(a => a.Split(' ')).FirstOrDefault(a => a[0] == level) ?? new[] { level };
            if (ids.Length > 1) Artwork(ids[1], "Picture", new Vector3(-4, 3.1f, 19.95f), 2, 3, World.Blank(ids[1], 16, 8), 0.5f);
            if (ids.Length > 2)
            {
                // A cut-out: the left half of its texture is transparent.
                var cut = World.Blank(ids[2]);
                for (int x = 0; x < 4; x++) for (int y = 0; y < 8; y++) cut.SetPixel(x, y, new Color(0, 0, 0, 0));
                cut.Apply();
                Artwork(ids[2], "Model", new Vector3(6, 2.1f, 8), 2, 4, cut, 1);
            }
        }

        /// <summary>A flat artwork facing the visitor (-z) on the zoomable layer, w by h metres, whose
        /// mesh shows the part of its texture from u = 0 to <paramref name="u"/> (UVs 0 and 3 are its corners).</summary>
        static void Artwork(string id, string tag, Vector3 centre, float w, float h, Texture2D texture, float u)
        {
            var g = World.Make(id, null, centre, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
            g.tag = tag;
            g.layer = World.ZoomableLayer;
            g.renderer.material.mainTexture = texture;
            ((MeshFilter)g.GetComponent(typeof(MeshFilter))).mesh = new Mesh
            {
                vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(-w / 2, h / 2, 0), new Vector3(w / 2, h / 2, 0) },
                uv = new[] { new Vector2(0, 0), new Vector2(u, 0), new Vector2(0, 1), new Vector2(u, 1) },
                triangles = new[] { 0, 2, 1, 2, 3, 1 }
            };
        }
    }
}
