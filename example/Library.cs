// The host's part: what the library level's scene file holds. The wall camera rig looks along z
// at the photo wall (rows from y 10.2 up) and, below the separator, at the menus, which stay
// within its view at every resolution the settings panel offers (5:4 the narrowest).
using System;
using UnityEngine;

namespace MuseumHost
{
    public static class Library
    {
        public static void Build(World world, string level)
        {
            // Only the level named "mediatheque" gets these objects; every other level returns at
            // once.
            if (level != "mediatheque") return;
            // VisitorPosition records this start (0, 10, -6) in its Start and puts the rig back
            // there on each new wall query.
            var visitor = World.Make("visitor", null, new Vector3(0, 10, -6), typeof(VisitorPosition));
            var wallCamera = World.Make("Wall Camera", visitor.transform, visitor.transform.position, typeof(Camera));
            wallCamera.tag = "MainCamera";
            // Dragging turns the camera, and the turn scrolls the wall.
            ((JS_MouseLook_WhenMouseDown)wallCamera.AddComponent(typeof(JS_MouseLook_WhenMouseDown))).axes = RotationAxes.MouseX;
            // A second camera on the same rig that clears only depth and draws at depth 1, so its
            // output is drawn over the wall camera's image.
            var textCamera = World.Make("Interface Text Camera", wallCamera.transform, visitor.transform.position, typeof(Camera));
            textCamera.camera.clearFlags = CameraClearFlags.Depth;
            textCamera.camera.depth = 1;

            // The name matters: SearchField finds this object by "Photo Wall Generator" to send
            // its RequestDB query.
            var wall = (WallGenerator)World.Make("Photo Wall Generator", null, new Vector3(0, 10.2f, 0), typeof(WallGenerator)).GetComponent(typeof(WallGenerator));
            wall.prefabH = Slide("Slide H");
            wall.prefabV = Slide("Slide V");
            wall.wallCamera = wallCamera.camera;
            World.Make("Wall Test Buttons", null, Vector3.zero, typeof(testButton));
            World.Make("Tooltip", null, new Vector3(-4f, 9.5f, 0), typeof(MeshRenderer), typeof(TextMesh));
            World.Make("NbResults", null, new Vector3(3, 9.5f, 0), typeof(MeshRenderer), typeof(TextMesh));
            World.Make("SeparateurHoriz", null, new Vector3(0, 9.6f, 0), typeof(MeshRenderer)).tag = "UIDeco";

            // SearchField sends HideUIForSearchText to its own game object, and SendMessage
            // reaches every script there, so putting both scripts on one object lets the
            // UIGenerator receive it.
            var ui = World.Make("User Interface", null, Vector3.zero, typeof(UIGenerator), typeof(SearchField));
            var menus = (UIGenerator)ui.GetComponent(typeof(UIGenerator));
            menus.defaultSubCat = 0;
            menus.filterTextModel = Model("Filter Text", typeof(FilterButton));
            menus.catTextModel = Model("Cat Text", typeof(CatButton));
            menus.subCatTextModel = Model("SubCat Text", typeof(SubCatButton));
            // The subcategory text prefab carries the tag "SubCat".
            menus.subCatTextModel.tag = "SubCat";
            menus.keywordTextModel = Model("Keyword Text", typeof(KeywordButton));
            menus.parentCats = World.Make("Cats", ui.transform, new Vector3(-4f, 9.2f, 0));
            menus.parentSubCats = World.Make("SubCats", ui.transform, new Vector3(-4f, 8.9f, 0));
            menus.parentFilters = World.Make("Filters", ui.transform, new Vector3(3.2f, 9.1f, 0));
            // The keywords' parent has no parent of its own and sits 0.01 in front of the plane at
            // z = 0.
            menus.parentKeywords = World.Make("ParentsKeywords", null, new Vector3(-1.5f, 8.9f, -0.01f));
            // KeywordPageButton sends its operation with DisplayKeywordPage: -1 for the previous
            // page and 1 for the next.
            menus.prevPageKeywordsButton = PageButton("Previous Keywords", -1, new Vector3(1.9f, 7.85f, 0), menus);
            menus.nextPageKeywordsButton = PageButton("Next Keywords", 1, new Vector3(2.2f, 7.85f, 0), menus);
            var background = World.Make("Keyword Background", ui.transform, new Vector3(0.4f, 8.45f, 0.05f), typeof(MeshRenderer), typeof(BoxCollider));
            background.transform.localScale = new Vector3(4, 1.1f, 0.01f);
            World.Make("Keyword Link", menus.parentSubCats.transform, new Vector3(-3, 8.9f, 0.02f), typeof(MeshRenderer));
            World.Make("Filter Link", ui.transform, new Vector3(3, 9, 0.02f), typeof(MeshRenderer));
        }

        /// <summary>A slide prefab: a Plane child with its script and a thin box.</summary>
        static GameObject Slide(string name)
        {
            var slide = World.Make(name);
            var plane = World.Make("Plane", slide.transform, Vector3.zero, typeof(MeshRenderer), typeof(BoxCollider), typeof(SlideScript));
            ((BoxCollider)plane.collider).size = new Vector3(1, 1, 0.01f);
            return Host.Prefab(slide);
        }

        /// <summary>A text prefab with its button script and the button's two materials.</summary>
        static GameObject Model(string name, Type button)
        {
            // Uses dynamic because the four button script types share the textureOn and
            // textureSelected fields but no common type; a type without either field fails at run
            // time.
            dynamic script = World.Make(name, null, Vector3.zero, typeof(MeshRenderer), typeof(TextMesh), button).GetComponent(button);
            script.textureOn = new Material { name = name + " On" };
            script.textureSelected = new Material { name = name + " Selected" };
            return Host.Prefab(script.gameObject);
        }

        static GameObject PageButton(string name, int operation, Vector3 at, UIGenerator menus)
        {
            // Each page arrow is a child of the UI object and is shrunk to 0.2 by 0.2.
            var g = World.Make(name, menus.transform, at, typeof(MeshRenderer), typeof(BoxCollider), typeof(KeywordPageButton));
            g.transform.localScale = new Vector3(0.2f, 0.2f, 0.01f);
            // The arrows start hidden. KeywordPageButton ignores clicks while its renderer is off,
            // so each arrow stays inert until something enables its renderer.
            g.renderer.enabled = false;
            var page = (KeywordPageButton)g.GetComponent(typeof(KeywordPageButton));
            page.operation = operation;
            // Sets the target that the arrow's click sends its SendMessage to.
            page._UIGenerator = menus;
            return g;
        }
    }
}
