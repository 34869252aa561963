/*
 * These tests drive the controls options screen of a built GameScene with simulated keys, axis
 * values and clicks. They then check the bindings that ControlsLayout stores and the labels that
 * the buttons show. Each test reaches the screen through Controls(), moves the highlight with
 * Select(), opens a key search with Space, and ends it with Pick() or a cancel click. Bindings are
 * read back through static ControlsLayout calls, so a binding set by one step is still in place
 * for the next step of the same test.
 */
using UnityEngine;
using Xunit;

public class RemapTests : SceneTest
{
    /// <summary>
    /// Waits out the two-second loading screen, then presses down once and confirms twice. The
    /// assertion checks that this lands on the controls screen.
    /// </summary>
    private static GameScene Controls()
    {
        GameScene scene = GameScene.Build();
        scene.Wait(2.1f);
        scene.Key(KeyCode.DownArrow);
        scene.Key(KeyCode.Space);
        scene.Key(KeyCode.Space);
        scene.Step();
        Assert.Equal(MenuState.OPTIONS_CONTROL, scene.Menu.CurrentState);
        return scene;
    }

    /// <summary>
    /// Presses the down key as many times as the action's enum value, so it relies on the buttons
    /// being listed in DPadKey order with the first one highlighted. The assertion then checks the
    /// highlighted button's name, for example "Controls.KEY_JUMP".
    /// </summary>
    private static void Select(GameScene scene, DPadKey key, KeyCode down)
    {
        for (int i = 0; i < (int)key; i++)
        {
            scene.Key(down);
        }
        Assert.Equal("Controls." + key, Selected(scene));
    }

    /// <summary>The picked key, then the frame after its release, when the menu takes keys again.</summary>
    private static void Pick(GameScene scene, KeyCode key)
    {
        scene.Key(key);
        scene.Step();
        Assert.Equal(MenuState.OPTIONS_CONTROL, scene.Menu.CurrentState);
    }

    [Fact]
    public void NewKeyDrivesTheActionAndAHeldKeyIsSwappedOrCancelled()
    {
        GameScene scene = Controls();
        Select(scene, DPadKey.KEY_JUMP, KeyCode.DownArrow);
        // Space on a highlighted action opens the key search, which shows the cancel button.
        scene.Key(KeyCode.Space);
        Assert.Equal(MenuState.CHOSING_CONTROLLER, scene.Menu.CurrentState);
        Assert.True(scene.Layout.m_cancelbutton.activeSelf);
        // The picked key becomes both the stored binding and the label. The cancel button hides,
        // and the highlight stays on the jump button.
        Pick(scene, KeyCode.Z);
        Assert.Equal("Z", Text(scene, "Controls.KEY_JUMP.Binding"));
        Assert.Equal(KeyCode.Z, ControlsLayout.GetKey(DPadKey.KEY_JUMP));
        Assert.False(scene.Layout.m_cancelbutton.activeSelf);
        Assert.Equal("Controls.KEY_JUMP", Selected(scene));

        // Space no longer presses the button; Z does.
        scene.Key(KeyCode.Space);
        Assert.Equal(MenuState.OPTIONS_CONTROL, scene.Menu.CurrentState);
        // Z now confirms the highlighted button, so it opens another search.
        scene.Key(KeyCode.Z);
        Assert.Equal(MenuState.CHOSING_CONTROLLER, scene.Menu.CurrentState);

        // X is bubble's: the two swap.
        Pick(scene, KeyCode.X);
        Assert.Equal(KeyCode.X, ControlsLayout.GetKey(DPadKey.KEY_JUMP));
        Assert.Equal(KeyCode.Z, ControlsLayout.GetKey(DPadKey.KEY_BUBBLE));
        // Both labels are read only after one more frame.
        scene.Step();
        Assert.Equal("Z", Text(scene, "Controls.KEY_BUBBLE.Binding"));
        Assert.Equal("X", Text(scene, "Controls.KEY_JUMP.Binding"));

        // X opens a search that the cancel click ends. The stored key stays X, the menu returns to
        // the controls state, and the reset button shows.
        scene.Key(KeyCode.X);
        scene.Click("Controls.Cancel");
        scene.Step();
        Assert.Equal(KeyCode.X, ControlsLayout.GetKey(DPadKey.KEY_JUMP));
        Assert.Equal(MenuState.OPTIONS_CONTROL, scene.Menu.CurrentState);
        Assert.True(scene.Layout.m_resetbutton.activeSelf);

        // An action with no binding starts a key search too.
        ControlsLayout.GetKeys().Remove(DPadKey.KEY_SODA);
        // Clicking the button opens the search directly, without moving the highlight.
        scene.Click("Controls.KEY_SODA");
        Pick(scene, KeyCode.V);
        Assert.Equal(KeyCode.V, ControlsLayout.GetKey(DPadKey.KEY_SODA));
    }

    [Fact]
    public void AnAxisBindsBothHalvesAndDrivesTheMenu()
    {
        GameScene scene = Controls();
        Select(scene, DPadKey.KEY_LOOKDOWN, KeyCode.DownArrow);
        scene.Key(KeyCode.Space);
        // A full axis push while the search is open binds the axis to both look actions and marks
        // them as AXIS.
        Engine.SetAxis("Vertical", -1f);
        scene.Step();
        Assert.Equal("Vertical", ControlsLayout.GetAxis(DPadKey.KEY_LOOKDOWN));
        Assert.Equal("Vertical", ControlsLayout.GetAxis(DPadKey.KEY_LOOKUP));
        Assert.Equal(ControlType.AXIS, ControlsLayout.GetControlType(DPadKey.KEY_LOOKUP));
        // The menu is back in the controls state only after the axis returns to zero and two
        // frames pass.
        Engine.SetAxis("Vertical", 0f);
        scene.Step();
        scene.Step();
        Assert.Equal(MenuState.OPTIONS_CONTROL, scene.Menu.CurrentState);
        Assert.Equal("Controls.KEY_LOOKDOWN", Selected(scene));
        Assert.Equal("Vertical", Text(scene, "Controls.KEY_LOOKUP.Binding"));

        // The down arrow no longer moves the highlight, because that action is now bound to the
        // axis.
        scene.Key(KeyCode.DownArrow);
        Assert.Equal("Controls.KEY_LOOKDOWN", Selected(scene));
        // Each push of -0.8 or 0.8 is followed by a zero frame. Negative moves the highlight to
        // KEY_LOOKUP and positive moves it back.
        Engine.SetAxis("Vertical", -0.8f);
        scene.Step();
        Engine.SetAxis("Vertical", 0f);
        scene.Step();
        Assert.Equal("Controls.KEY_LOOKUP", Selected(scene));
        Engine.SetAxis("Vertical", 0.8f);
        scene.Step();
        Engine.SetAxis("Vertical", 0f);
        scene.Step();
        Assert.Equal("Controls.KEY_LOOKDOWN", Selected(scene));

        // Cancel keeps the axis.
        scene.Key(KeyCode.Space);
        scene.Click("Controls.Cancel");
        scene.Step();
        Assert.Equal(ControlType.AXIS, ControlsLayout.GetControlType(DPadKey.KEY_LOOKDOWN));
        Assert.Equal("Vertical", ControlsLayout.GetAxis(DPadKey.KEY_LOOKDOWN));
        Assert.Equal("Vertical", Text(scene, "Controls.KEY_LOOKDOWN.Binding"));
    }

    [Fact]
    public void SavedBindingsAreReadBackAndResetRestoresTheDefaults()
    {
        GameScene scene = Controls();
        Select(scene, DPadKey.KEY_FIRE, KeyCode.DownArrow);
        scene.Key(KeyCode.Space);
        // F is bound to fire and saved, and the engine quits. The next scene is built on the same
        // per-test save folder.
        Pick(scene, KeyCode.F);
        scene.Click("Controls.Save");
        Engine.Quit();

        scene = Controls();
        // The fresh scene reads F back from the saved bindings.
        Assert.Equal(KeyCode.F, ControlsLayout.GetKey(DPadKey.KEY_FIRE));
        Assert.Equal("F", Text(scene, "Controls.KEY_FIRE.Binding"));
        // The buttons redraw on the layout event, before the next frame.
        scene.Find("Controls.Reset").SendMessage("OnClick");
        // Reset restores fire's default of LeftControl at once.
        Assert.Equal(KeyCode.LeftControl, ControlsLayout.GetKey(DPadKey.KEY_FIRE));
        Assert.Equal("LeftControl", Text(scene, "Controls.KEY_FIRE.Binding"));
    }
}
