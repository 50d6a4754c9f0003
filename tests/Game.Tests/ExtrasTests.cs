/*
 * Most tests here start a GameSession, wait a second for the boot, then drive the game's managers
 * through WEntry.instance directly and check objects under Canvas, their transforms and meshes,
 * and what the game logged. The colour-fill test loads level 10001 through WLoadingState. The
 * float-message and PipePanelMgr tests reuse panels the boot already made. The protobuf round
 * trip, the bounds helper and the subclass helper need no session and build their own objects.
 */
using System.IO;
using System.Linq;
using DG.Tweening;
using FenvaNix;
using ProtoBuf;
using Protocol;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The parts no menu reaches: the colour-fill scene, floating messages, the protocol messages,
/// PipePanelMgr and the small helpers.
/// </summary>
public class ExtrasTests
{
    /// <summary>
    /// Takes a path below the root object named Canvas, where the panels are laid out, so it only
    /// works once a session has booted.
    /// </summary>
    static Transform CanvasNode(string path)
    {
        return GameObject.Find("Canvas").transform.Find(path);
    }

    [Fact]
    public void ColorFillScene_MakesOnePiecePerRow_AndAPieceFollowsADrag()
    {
        using var game = new GameSession();
        game.Do("wait 1");
        // Enters loading with the colour-fill scene loader and, as its arguments, the scene and
        // level 10001, going on to GamingState; the following wait lets loading finish before the
        // pieces are read.
        WEntry.instance.gameMachine.Enter<WLoadingState>(new LoadingStateArgs(
            WEntry.instance.GetLogic<ColorFillGamingSceneLoader>(),
            new object[] { WEntry.instance.GetLogic<ColorFillGamingScene>(), 10001 }, typeof(GamingState), null, null));
        game.Do("wait 1");

        // Every piece carries a PolygonCollider2D, so collecting those colliders finds the pieces
        // in hierarchy order.
        Transform[] pieces = CanvasNode("cfpanel_main/GameObject_UI/Panel_Items").GetComponentsInChildren<PolygonCollider2D>()
            .Select(c => c.transform).ToArray();
        // Three pieces, one per row of the level, set 100 apart around the centre.
        Assert.Equal(new float[] { -100, 0, 100 }, pieces.Select(p => p.localPosition.x));
        // Row 1000102: a closed outline of five points, scaled by 100/10*2; the rect is their box
        // from 0; the fan of (6-1-2) triangles covers the whole pentagon.
        Transform pentagon = pieces[1];
        // The last point repeats the first and closes the outline; the row's (-1,-1) and (2,0)
        // become (-20,-20) and (40,0).
        Assert.Equal(new[] { new Vector2(-20, -20), new Vector2(20, -20), new Vector2(40, 0), new Vector2(20, 20), new Vector2(-20, 20), new Vector2(-20, -20) },
            pentagon.GetComponent<PolygonCollider2D>().points);
        // Width 40 is the largest x and height 20 the largest y, both measured from 0 rather than
        // from the smallest point.
        Assert.Equal(new Vector2(40, 20), ((RectTransform)pentagon).sizeDelta);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4 }, pentagon.GetComponent<MeshFilter>().mesh.triangles);
        // All six points are kept as vertices, but the closing copy, index 5, is used by no
        // triangle.
        Assert.Equal(6, pentagon.GetComponent<MeshFilter>().mesh.vertices.Length);

        game.NewLog();
        // cfpanel_item#2 is the second piece, pieces[1], the pentagon; dragging it by (30, -20)
        // from x 0 leaves it at exactly that offset.
        game.Do("drag colorfill/cfpanel_item#2 30 -20", "wait 0.1");
        // The log shows ImagePlus's hit test ran during the drag and accepted the point.
        Assert.Contains("ImagePlus:IsRaycastLocationValid() ---true", game.NewLog());
        Assert.Equal(new Vector3(30, -20, 0), pentagon.localPosition);
        // The first piece keeps x -100: only the dragged piece moves.
        Assert.Equal(-100, pieces[0].localPosition.x);

        // A piece takes the pointer only over its own polygon, not over another piece's.
        game.Do("over colorfill/cfpanel_item#3");
        // Both calls pass the same point and camera, so the answer depends only on the piece: the
        // first refuses and the third, which the pointer is over, accepts.
        Camera uiCamera = UnityEngine.EventSystems.EventSystem.EventCamera(pieces[0].gameObject);
        Assert.False(pieces[0].GetComponent<ImagePlus>().IsRaycastLocationValid(Vector2.zero, uiCamera));
        Assert.True(pieces[2].GetComponent<ImagePlus>().IsRaycastLocationValid(Vector2.zero, uiCamera));

        // Opened again, the panel shows one set of pieces.
        WEntry.instance.GetManager<UIManager>().ClosePanel<ColorFillMainPanel>();
        WEntry.instance.GetManager<UIManager>().OpenPanel<ColorFillMainPanel>();
        game.Do("wait 0.1");
        // Closing and reopening must not add a second set: the count stays 3 rather than 6.
        Assert.Equal(3, CanvasNode("cfpanel_main/GameObject_UI/Panel_Items").GetComponentsInChildren<PolygonCollider2D>().Length);
    }

    [Fact]
    public void ColorFillEntity_BuildsItsChildMeshFromItsRow()
    {
        using var game = new GameSession();
        game.Do("wait 1");
        game.NewLog();
        // Builds a piece straight from sheet row 1000102 without the panel; a single DoUpdate is
        // enough for loadGameobject and its child mesh to exist.
        var entity = new ColorFillEntity(1000102);
        entity.DoUpdate();
        Mesh mesh = entity.loadGameobject.GetComponentInChildren<MeshFilter>().mesh;
        // Here the points stay in row units with no scaling; the panel's pieces are these points
        // times 20.
        Assert.Equal(new[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(2, 0, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0), new Vector3(-1, -1, 0) },
            mesh.vertices);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4 }, mesh.triangles);
        // Building the entity must print nothing at all, so any warning or error line fails the
        // test.
        Assert.Equal("", game.NewLog());
    }

    [Fact]
    public void FloatMsg_ShowsTwoMessages_FadesThem_AndClosesItsPanel()
    {
        using var game = new GameSession();
        game.Do("wait 1");
        FloatMsgPanel panel = WEntry.instance.GetLogic<FloatMsgPanel>();
        panel.FloatMsg("Saved");
        panel.FloatMsg("Coins +10");
        // After half a second both messages are on screen at full opacity.
        game.Do("wait 0.5");
        string screen = game.Show();
        Assert.Contains("Saved", screen);
        Assert.Contains("Coins +10", screen);
        CanvasGroup[] shown = CanvasNode("floatmsg_panel/current_msg").GetComponentsInChildren<CanvasGroup>();
        Assert.Equal(2, shown.Length);
        Assert.All(shown, g => Assert.Equal(1f, g.alpha));

        // At 2 seconds in, the same two groups are part-way faded, alpha between 0.3 and 0.7, and
        // the panel is still open.
        game.Do("wait 1.5");
        Assert.All(shown, g => Assert.InRange(g.alpha, 0.3f, 0.7f));
        Assert.True(panel.isOpened);

        // By 3.5 seconds the panel has closed and both message items have gone back under
        // msg_item_pool, which then holds 2.
        game.Do("wait 1.5");
        Assert.False(panel.isOpened);
        Assert.DoesNotContain("Saved", game.Show());
        Assert.Equal(2, panel.gameobject.transform.Find("msg_item_pool").childCount);
    }

    /// <summary>
    /// Serializes msg with protobuf-net into a fresh stream and returns its bytes, so one message
    /// type can be read back as another.
    /// </summary>
    static byte[] Bytes<T>(T msg)
    {
        using MemoryStream stream = new MemoryStream();
        Serializer.Serialize(stream, msg);
        return stream.ToArray();
    }

    [Fact]
    public void EmptyMsgAndSampleMsg_ReadEachOthersBytes()
    {
        // In the protobuf wire format 0x08 is field 1 as a varint and 0x00 its value, so a zero
        // holder is still written out.
        Assert.Equal(new byte[] { 0x08, 0x00 }, Bytes(new EmptyMsg { holder = 0 }));
        // 300 needs a two-byte varint; SampleMsg reads it back as msg_id, so both types hold an
        // int in field 1.
        SampleMsg sample = Serializer.Deserialize<SampleMsg>(new MemoryStream(Bytes(new EmptyMsg { holder = 300 })));
        Assert.Equal(300, sample.msg_id);
        // A negative number round-trips between the types as well, so they encode field 1 the same
        // way.
        EmptyMsg empty = Serializer.Deserialize<EmptyMsg>(new MemoryStream(Bytes(new SampleMsg { msg_id = -7 })));
        Assert.Equal(-7, empty.holder);
    }

    [Fact]
    public void PipePanelMgr_FindsPanelsByType_AndUpdatesAndCleansEveryPanel()
    {
        using var game = new GameSession();
        game.Do("wait 1");
        FloatMsgPanel floatPanel = WEntry.instance.GetLogic<FloatMsgPanel>();
        PipeGamingPanel pipePanel = WEntry.instance.GetManager<UIManager>().GetPanel<PipeGamingPanel>();
        PipePanelMgr mgr = new PipePanelMgr(WEntry.instance.GetManager<WSceneManager>().currentScene, floatPanel, pipePanel);
        // Asking for the base type WPanel gives the float panel, which was passed first; an exact
        // type gives its own panel; a type that was never passed gives null.
        Assert.Same(floatPanel, mgr.GetPanel<WPanel>());
        Assert.Same(pipePanel, mgr.GetPanel<PipeGamingPanel>());
        Assert.Null(mgr.GetPanel<ColorFillMainPanel>());

        floatPanel.FloatMsg("hello");
        // One DoUpdate of the manager is enough for the queued message to reach current_msg, so
        // the update reaches the float panel.
        mgr.DoUpdate();
        Assert.Equal(1, floatPanel.gameobject.transform.Find("current_msg").childCount);

        Button backStep = pipePanel.GetComponentInNode<Button>("Button_backStep");
        backStep.interactable = false;
        // DoClean reaches the pipe panel too: its back-step button, switched off just before, is
        // interactable again.
        mgr.DoClean();
        Assert.True(backStep.interactable);
    }

    [Fact]
    public void GetTransformBounds_EnclosesTheRenderers_InactiveOnesUnlessAsked()
    {
        // small is a unit sprite at the origin, spanning -0.5 to 0.5; big sits at (4, 2) with
        // scale 2, so it spans 3 to 5 in x and 1 to 3 in y, but it is inactive.
        Transform root = new GameObject("root").transform;
        GameObject small = new GameObject("small");
        small.transform.SetParent(root);
        small.AddComponent<SpriteRenderer>();
        GameObject big = new GameObject("big");
        big.transform.SetParent(root);
        big.transform.localPosition = new Vector3(4, 2, 0);
        big.transform.localScale = new Vector3(2, 2, 1);
        big.AddComponent<SpriteRenderer>();
        big.SetActive(false);

        // By default inactive renderers count: the minimum comes from small, (-0.5,-0.5,0), and
        // the maximum from big, (5,3,0).
        Bounds all = MyCommon.GetTransformBounds(root);
        Assert.Equal(new Vector3(-0.5f, -0.5f, 0), all.min);
        Assert.Equal(new Vector3(5, 3, 0), all.max);
        // With true, only active renderers count, so the box is small's alone and its maximum is
        // (0.5,0.5,0).
        Bounds active = MyCommon.GetTransformBounds(root, true);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), active.max);
    }

    [Fact]
    public void IsSameOrSubclassOf_TrueForTheTypeAndItsBases()
    {
        Component renderer = new GameObject("r").AddComponent<MeshRenderer>();
        // True for the component's own type and for its base Renderer; false for SpriteRenderer, a
        // sibling type.
        Assert.True(renderer.IsSameOrSubclassOf<MeshRenderer>());
        Assert.True(renderer.IsSameOrSubclassOf<Renderer>());
        Assert.False(renderer.IsSameOrSubclassOf<SpriteRenderer>());
    }
}
