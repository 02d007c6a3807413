/*
 * Drives the museum through scripted steps to check the library's menus, photo wall, search,
 * biographies and credits. Each test starts a TestMuseum, most of them going through the map into
 * the library first, then sends press, release, wait, type and key steps through Run. Results are
 * read from the lines Host.Screen holds for what the GUI drew, from the log that Run returns or
 * m.Log keeps, and from scene objects found by path under the photo wall. Each museum is disposed
 * by its using declaration when its test ends.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J11–J15: the library's menus, photo wall, search, biographies and credits.</summary>
public class LibraryTests
{
    /// <summary>
    /// Closes the first panel after the 20-second start, then goes by the solo map button to
    /// LIBRARY and waits 5 seconds; every test here but the credits one starts from this state.
    /// </summary>
    static TestMuseum InLibrary()
    {
        var m = new TestMuseum();
        m.Run("wait 20", "click _close_", "click MapButtonSOLO", "click LIBRARY", "wait 5");
        return m;
    }

    static string[] Click(string o) => new[] { "press " + o, "release " + o, "wait 0.5" };
    /// <summary>
    /// Matches lines that contain s anywhere, so Count("Selected") counts every kind of selected
    /// text.
    /// </summary>
    static int Count(string s) => Host.Screen.Count(l => l.Contains(s));
    /// <summary>
    /// GameObject.Find gives null once the slides are gone and .transform then dereferences null,
    /// so the destroy check below uses Find directly.
    /// </summary>
    static Transform Slides => GameObject.Find("Photo Wall Generator/slides").transform;

    [Fact]
    public void MenusSendTheirChoicesToTheWallAndASecondClickClearsTheFilter()
    {
        using var m = InLibrary();
        Assert.Contains("Text: COLLECTIONS (Cat Text Selected)", Host.Screen);
        Assert.Contains("Text: Garments (SubCat Text Selected)", Host.Screen);
        // Reaching the library sends no reqinit query; the first one comes from choosing a
        // subcategory.
        Assert.DoesNotContain("reqinit", m.Log);
        Assert.Contains("reqinit.php?action=media&type=sketch:", m.Run(Click("subcat_0_1")));
        Assert.Contains("Text: Illustration (Keyword Text On)", Host.Screen);
        m.Run(Click("cat_1"));
        Assert.Contains("Text: Photographers (SubCat Text Selected)", Host.Screen);
        m.Run(Click("keyword_1_0_2"));
        Assert.Contains("?action=media&type=photo&photographe=Ilse+Varnoud§Lise+Marchetti:", m.Run(Click("keyword_1_0_0")));
        // The decade filter adds decade=1980 to the query, and this set has no match, so
        // noResultImage shows.
        Assert.Contains("?action=media&decade=1980&type=photo&photographe=Ilse+Varnoud§Lise+Marchetti:", m.Run(Click("filter_2")));
        Assert.Contains("Text: 80's (Filter Text Selected)", Host.Screen);
        Assert.Contains("Label: noResultImage", Host.Screen);
        // A second click on the same filter drops decade, and a second click on keyword_1_0_2
        // drops one of the two names.
        Assert.Contains("?action=media&type=photo&photographe=Ilse+Varnoud§Lise+Marchetti:", m.Run(Click("filter_2")));
        Assert.Contains("?action=media&type=photo&photographe=Ilse+Varnoud:", m.Run(Click("keyword_1_0_2")));
        m.Run(Click("cat_2"));
        Assert.Equal(0, Count("Text: 80's"));
    }

    [Fact]
    public void KeywordPagesGoByTenAndTheArrowsStopAtBothEnds()
    {
        using var m = InLibrary();
        m.Run(Click("keyword_0_0_1"));
        m.Run(Click("Previous Keywords"));
        Assert.Equal(10, Count("Keyword Text"));
        m.Run(Click("Next Keywords"));
        // The second page holds the remaining 7 of 17 keywords; the next Next leaves Wool in
        // place, as Previous on page one kept ten.
        Assert.Equal(7, Count("Keyword Text"));
        Assert.Contains("Text: Wool (Keyword Text On)", Host.Screen);
        m.Run(Click("Next Keywords"));
        Assert.Contains("Text: Wool (Keyword Text On)", Host.Screen);
        m.Run(Click("Previous Keywords"));
        Assert.Contains("Text: Black (Keyword Text Selected)", Host.Screen);
    }

    [Fact]
    public void TheWallLaysOutItsSlidesScrollsAndASlideOpensItsDocument()
    {
        using var m = InLibrary();
        string log = m.Run(Click("subcat_0_1"));
        // Thumbnails are fetched at their own portrait or landscape sizes, and the slides' planes
        // differ in x scale.
        Assert.Contains("thumbs/3001_188x240.jpg: 285 bytes", log);
        Assert.Contains("thumbs/3002_240x188.jpg: 285 bytes", log);
        Assert.Equal(4, Slides.childCount);
        var plane = GameObject.Find("Photo Wall Generator/slides/slide_2/Plane");
        Assert.Equal(1.25f, plane.transform.localScale.x);
        Assert.Equal(0.75f, GameObject.Find("Photo Wall Generator/slides/slide_1/Plane").transform.localScale.x);
        Assert.True(plane.renderer.material.mainTexture);

        m.Run("press slide_1");
        Assert.Contains("Text: Study for an evening gown", Host.Screen);
        Assert.Contains("getfiche.php?ref=3001&relatedkey=ean:", m.Run("release slide_1", "wait 0.5"));
        // slide_1 is the second of four slides, shown as 2 / 4.
        Assert.Contains("Label: 2 / 4", Host.Screen);
        // Dragging from x 512 to 700, 188 pixels along y 760, scrolls the visitor to between 0.5
        // and 0.6; a new subcategory resets it to 0.
        m.Run("click _close_", "mouse 512 760", "press", "mouse 700 760", "release", "wait 1");
        var visitor = GameObject.Find("visitor").transform;
        Assert.InRange(visitor.position.x, 0.5f, 0.6f);
        m.Run(Click("subcat_0_0"));
        Assert.Equal(0, visitor.position.x);

        m.Run("click destroy", "wait 0.1");
        Assert.Null(GameObject.Find("Photo Wall Generator/slides"));
        m.Run("click build", "wait 0.1");
        // The rebuilt wall holds the 12 results of subcat_0_0, the subcategory chosen last.
        Assert.Equal(12, Slides.childCount);
    }

    [Fact]
    public void MoreThan200ResultsAreBuiltInBatchesOf200()
    {
        using var m = InLibrary();
        string dir = Path.Combine(m.Dir, "big", "library");
        Directory.CreateDirectory(dir);
        // 450 records of type x, served from a local LibraryServer on a free port, so the search
        // for x matches all of them.
        File.WriteAllText(Path.Combine(dir, "records.xml"), "<library>" + string.Concat(Enumerable.Range(0, 450).Select(i => $"<r id='{i}' type='x' w='4' h='3'/>")) + "</library>");
        int port = TestMuseum.FreePort();
        using var server = new MuseumServer.LibraryServer(Path.GetDirectoryName(dir), port);
        MuseumController.libraryQuery = $"http://127.0.0.1:{port}/library/";
        m.Run("type x", "key return");
        // The wall builds in batches, 200 now and a loading image while waiting, then 400, then
        // the last 50 making 450.
        Assert.Equal(200, Slides.childCount);
        m.Run("wait 0.3");
        Assert.Equal(200, Slides.childCount);
        Assert.Contains("Label: loadingImage", Host.Screen);
        m.Run("wait 0.5");
        Assert.Equal(400, Slides.childCount);
        m.Run("wait 1");
        Assert.Equal(450, Slides.childCount);
    }

    [Fact]
    public void ASearchHidesTheMenusAndItsFieldIsOffWhileADocumentIsOpen()
    {
        using var m = InLibrary();
        Assert.Contains("reqinit.php?action=media&search=silk+gown:", m.Run("type silk gown", "key return", "wait 0.5"));
        Assert.Equal(5, Slides.childCount);
        // No subcategory or keyword text and nothing selected: the search hid the menus.
        Assert.Equal(0, Count("SubCat Text") + Count("Keyword Text") + Count("Selected"));
        Assert.Contains("TextField: silk gown", Host.Screen);
        m.Run(Click("slide_0"));
        Assert.Equal(0, Count("TextField"));
        m.Run("click _close_", "wait 0.1");
        Assert.Contains("TextField: silk gown", Host.Screen);
        m.Run(Click("cat_0"));
        Assert.Contains("TextField", Host.Screen);
        Assert.Contains("Text: Garments (SubCat Text Selected)", Host.Screen);
    }

    [Fact]
    public void TheBiographyCategoryOpensEachBioFromItsSlideOrItsSubcategory()
    {
        using var m = InLibrary();
        string log = m.Run(Click("cat_3"));
        Assert.Contains("library/requestBio.xml:", log);
        Assert.Contains("/img/bio/bio2.jpg: 285 bytes", log);
        log = m.Run(Click("slide_1"));
        // slide_1 loads bio_photos_2, and Camera.main stays null while the biography is open.
        Assert.Contains("library/AssetBundles/bio_photos_2.unity3d:", log);
        Assert.Contains("Label: Drametra Obrolor", Host.Screen);
        Assert.Contains("Texture: photo_1", Host.Screen);
        Assert.Null(Camera.main);
        m.Run("click whiteArrowNextButton", "click whiteArrowNextButton", "wait 0.1");
        Assert.Contains("Label: The other half", Host.Screen);
        // Two next clicks reach the last page, where the next arrow is no longer drawn.
        Assert.Equal(0, Count("whiteArrowNextButton"));
        m.Run("click _close_", "wait 0.1");
        Assert.True(Camera.main);
        m.Run(Click("subcat_3_0"));
        Assert.Contains("Label: Childhood", Host.Screen);
    }

    [Fact]
    public void CreditsShowTheChosenCategoryAndClose()
    {
        using var m = new TestMuseum();
        m.Run("wait 20", "click GENERAL TERMS & CREDITS", "wait 0.5");
        Assert.Contains("Label: Use of this museum", Host.Screen);
        m.Run("click Production", "wait 0.1");
        Assert.Contains("Label: Synetia Associés", Host.Screen);
        m.Run("click _close_", "wait 0.1");
        Assert.Equal(0, Count("Production"));

        // A failed request shows nothing and gives control back.
        MuseumController.mediasfolder += "none/";
        m.Run("key space", "click GENERAL TERMS & CREDITS", "wait 0.5");
        Assert.DoesNotContain("Button: _close_", Host.Screen);
        Assert.False(MuseumController.SceneLoading);
        Assert.DoesNotContain("Credits.OnGUI", m.Log);
    }
}
