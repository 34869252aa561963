/*
 * Checks the touch and gamepad controls of a built scene. It tests how the fire and HUD buttons
 * convert between saved viewport fractions and local positions, and how a connected joystick
 * switches the profile to classic control. It also covers small components whose only effect is
 * console output, object lifetime or a message reaching a parent. Scene, ToMap and PlaySelected
 * come from the SceneTest base.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ControlsTests : SceneTest
{
    [Fact]
    public void TouchLayoutIsSavedAsViewportPositionsResetAndDiscarded()
    {
        GameScene scene = Scene();
        Profile profile = Game.GetCurrentProfile();
        Transform fire = scene.Controls.m_firesprite[0].transform;
        // A fraction f becomes local (f*2-1) times 600 across and 450 up. The default x of 0.8442
        // lands at about 413, and y 0.277 at about -200.7.
        Assert.Equal(new Vector3((0.8442f * 2f - 1f) * 600f, (0.277f * 2f - 1f) * 450f, -4f), fire.localPosition);

        fire.localPosition = new Vector3(300, 0, -4);
        scene.Controls.Save();
        // Save inverts the mapping: x 300 gives (300/600+1)/2 = 0.75. y 0 maps to 0.5, yet 0.55 is
        // stored, and the reset below also stores 0.327 against the 0.277 placed at start.
        Assert.Equal(new Vector2(0.75f, 0.55f), profile.GetPosition(VirtualButtons.FIRE));

        fire.localPosition = new Vector3(-300, 0, -4);
        // Discard returns the button to the last saved layout, x 300 from the Save above, not to
        // the defaults.
        scene.Controls.Discard();
        Assert.Equal(300f, fire.localPosition.x);

        // Reset writes the defaults into the profile and moves the button back to its starting x.
        scene.Controls.ResetControls();
        Assert.Equal(0.327f, profile.GetPosition(VirtualButtons.FIRE).y, 5);
        Assert.Equal((0.8442f * 2f - 1f) * 600f, fire.localPosition.x);
    }

    [Fact]
    public void JoystickSwitchesBetweenGamepadAndTapMode()
    {
        GameScene scene = Scene();
        Assert.False(scene.Controls.m_gamepadbutton.activeSelf);
        Assert.False(Game.GetCurrentProfile().ClassicControlEnable());
        // Naming a joystick turns classic control on at the next frame, showing the classic screen
        // instead of the touch one. With no joysticks the next frame turns it off again.
        Engine.SetJoysticks("Gamepad");
        scene.Step();
        Assert.True(Game.GetCurrentProfile().ClassicControlEnable());
        Assert.True(scene.Controls.m_classicscreen[0].activeSelf);
        Assert.False(scene.Controls.m_touchscreen[0].activeSelf);
        Engine.SetJoysticks();
        scene.Step();
        Assert.False(Game.GetCurrentProfile().ClassicControlEnable());
        Assert.False(scene.Controls.m_gamepadbutton.activeSelf);
        Assert.True(scene.Controls.m_touchscreen[0].activeSelf);
    }

    [Fact]
    public void IngameResetPlacesTheHudTouchButtonsAfterHalfASecond()
    {
        GameScene scene = Scene();
        ToMap(scene);
        PlaySelected(scene);
        Transform jump = Scene_HudButton(scene, VirtualButtons.JUMP);
        // The HUD buttons are not placed at once. At 0.4 s the jump button is still at x 0, and by
        // 0.6 s it sits at the profile position put through the same mapping.
        scene.Controls.IngameReset();
        scene.Wait(0.4f);
        Assert.Equal(0f, jump.localPosition.x);
        scene.Wait(0.2f);
        Vector2 position = Game.GetCurrentProfile().GetPosition(VirtualButtons.JUMP);
        Assert.Equal(new Vector3((position.x * 2f - 1f) * 600f, (position.y * 2f - 1f) * 450f, -4f), jump.localPosition);
    }

    private static Transform Scene_HudButton(GameScene scene, VirtualButtons button)
    {
        // The HUD button array is indexed by the VirtualButtons value cast to int.
        return scene.Hud.GetComponent<HudLayer>().m_buttons[(int)button].transform;
    }

    private class EndReceiver : MonoBehaviour
    {
        public int m_ends;

        /// <summary>
        /// SendMessage calls this by name, so it can stay private.
        /// </summary>
        private void AnimationEnd()
        {
            m_ends++;
        }
    }

    [Fact]
    public void SmallComponents()
    {
        GameScene scene = Scene();
        StringWriter log = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            scene.Shop.SetActive(true);
            scene.Step();
            // Show enables the waiting label and hides shop buttons 0 and 2; Hide disables it and
            // shows button 1.
            scene.ItunesLabel.Show();
            UILabel label = scene.ItunesLabel.GetComponent<UILabel>();
            Assert.True(label.enabled);
            Assert.Equal("Waiting for itunes...", label.text);
            Assert.False(scene.Menu.m_shopbuttons[0].activeSelf);
            Assert.False(scene.Menu.m_shopbuttons[2].activeSelf);
            scene.ItunesLabel.Hide();
            Assert.False(label.enabled);
            Assert.True(scene.Menu.m_shopbuttons[1].activeSelf);

            GameObject timed = new GameObject("Timed");
            // The object survives 0.4 s and is gone by 0.6 s, so it is destroyed after its 0.5 s
            // timer.
            timed.AddComponent<AutoDestroy>().DestroyTimer = 0.5f;
            scene.Wait(0.4f);
            Assert.NotNull(Engine.Find("Timed"));
            scene.Wait(0.2f);
            Assert.Null(Engine.Find("Timed"));

            GameObject parent = new GameObject("Parent");
            EndReceiver receiver = parent.AddComponent<EndReceiver>();
            GameObject child = new GameObject("Child");
            child.transform.parent = parent.transform;
            child.AddComponent<AnimationEventCaller>();
            // The child relays AnimationEnd up to its parent. Once the receiver is destroyed, the
            // second relay must not print an Error line, which the check at the end enforces.
            child.SendMessage("AnimationEnd");
            Assert.Equal(1, receiver.m_ends);
            Object.Destroy(receiver);
            child.SendMessage("AnimationEnd");

            new GameObject("Typing").AddComponent<InputChecker>();
            scene.Step();
            Engine.PressKey(KeyCode.LeftShift);
            scene.Key(KeyCode.H);
            scene.Key(KeyCode.Alpha1);
            scene.Key(KeyCode.UpArrow);

            GameObject camera = new GameObject("Camera");
            camera.AddComponent<DestroyCamera>();
            Object.Destroy(camera);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        // No output line may start with Error. The kept lines must match the list exactly; its
        // last empty entry is what follows the final newline.
        string[] lines = log.ToString().Split('\n');
        Assert.DoesNotContain(lines, delegate(string l) { return l.StartsWith("Error"); });
        Assert.Equal(new[] { "H", "1", string.Empty, "Main Camera destroyed", "Main Camera destroyed", string.Empty },
            System.Array.FindAll(lines, delegate(string l) { return l == string.Empty || l == "H" || l == "1" || l.StartsWith("Main Camera"); }));
    }
}
