// The example host's commands: a person (or a test) plays the game by typed lines, as shared/scene.md says.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns one typed command line into calls on the built scene, and writes any reply to the output
/// writer.
/// </summary>
public class Host
{
    public readonly Scene scene;
    /// <summary>
    /// All replies and reports go through this writer, so pointing it elsewhere captures everything
    /// the host prints.
    /// </summary>
    public TextWriter output = Console.Out;
    /// <summary>
    /// The last values given by the stick command; Wait reapplies them on each frame until the next
    /// stick command, and both start at zero.
    /// </summary>
    float stickX, stickY;

    public Host(Scene scene) { this.scene = scene; }

    public void Execute(string line)
    {
        // Splits into at most three words, and the third keeps any inner spaces, so "type mainName
        // Ann Lee" puts "Ann Lee" in the field; repeated spaces between words are dropped.
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "click": Click(words.Length > 1 ? words[1] : ""); break;
            case "type": Type(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : ""); break;
            // A missing or unreadable number becomes 0, so "stick" alone lets go of the stick.
            case "stick": stickX = Number(words, 1); stickY = Number(words, 2); break;
            case "wait": Wait(Number(words, 1)); break;
            case "screen": output.Write(Screen()); break;
            case "look": output.Write(Look()); break;
            default: output.WriteLine("commands: click NAME, type NAME TEXT, stick X Y, wait SECONDS, screen, look"); break;
        }
    }

    static float Number(string[] words, int i)
    {
        float value;
        // Parses only the first space-separated token, because the third word may carry the rest
        // of the line: "stick 0.5 -1 x" gives -1 for Y; invariant culture keeps "0.5" readable in
        // any locale, and anything unparsable is 0.
        return words.Length > i && float.TryParse(words[i].Split(' ')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    public void Wait(float seconds)
    {
        // The frame count is the time divided by the frame delta, rounded: "wait 1" at 1/60 s
        // frames runs 60 steps, and zero or negative times run none.
        for (int i = 0, n = (int)Math.Round(seconds / Time.deltaTime); i < n; i++)
        {
            // The axes are written only while the joystick is active, and they are rewritten
            // before every step, so a value cleared during a frame is set again for the next one.
            if (scene.joystick.isActiveAndEnabled)
            {
                scene.joystick.HorizintalAxis.Value = stickX;
                scene.joystick.VerticalAxis.Value = stickY;
            }
            Engine.Step();
        }
    }

    public bool Click(string name)
    {
        // Takes the first visible, enabled button with that name in creation order, so when two
        // panels share a name, the one on screen wins.
        Button button = scene.buttons.Find(b => b.name == name && b.gameObject.activeInHierarchy && b.enabled);
        if (button == null)
        {
            output.WriteLine("the button " + name + " is not on screen");
            return false;
        }
        PointerEventData data = new PointerEventData(scene.game.eventSystem);
        // Pointer handlers on the button's object get a down and then an up before onClick runs,
        // as a real tap would deliver them.
        foreach (IPointerDownHandler h in button.gameObject.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (IPointerUpHandler h in button.gameObject.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        button.onClick.Invoke();
        return true;
    }

    void Type(string name, string text)
    {
        // Unlike Click, this finds the field whether or not it is on screen.
        InputField field = scene.inputs.Find(f => f.name == name);
        if (field == null) output.WriteLine("no input field " + name);
        else field.text = text;
    }

    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        // Only the canvas's direct children count as panels; each active one gets a header and a
        // walk of its subtree.
        for (int i = 0; i < scene.canvas.childCount; i++)
        {
            Transform panel = scene.canvas.GetChild(i);
            if (!panel.gameObject.activeInHierarchy) continue;
            sb.AppendLine("== " + panel.name);
            StringBuilder clickable = new StringBuilder();
            Describe(panel, sb, clickable);
            // The rage bar is a sprite, not a UI bar, so its fill is read from the filler's x
            // scale while the in-game panel and the player are both active.
            if (panel.gameObject == scene.game.inGameScene && scene.player.gameObject.activeSelf)
                sb.AppendLine("  rage bar: " + Percent(scene.playerController.rageBarFiller.localScale.x));
            // Buttons are collected across the whole panel and listed on one line after its texts.
            if (clickable.Length > 0) sb.AppendLine("  buttons:" + clickable);
        }
        return sb.ToString();
    }

    void Describe(Transform t, StringBuilder sb, StringBuilder clickable)
    {
        if (!t.gameObject.activeInHierarchy) return;
        Text text = t.GetComponent<Text>();
        InputField field = t.GetComponent<InputField>();
        Image image = t.GetComponent<Image>();
        Button button = t.GetComponent<Button>();
        // Newlines become " / " so that each element stays on one output line.
        if (text != null && text.text != "") sb.AppendLine("  " + t.name + ": " + text.text.Replace("\n", " / "));
        if (field != null) sb.AppendLine("  " + t.name + " (input): [" + field.text + "]");
        // Only images registered as bars are reported as a fill percentage.
        if (image != null && scene.bars.Contains(image)) sb.AppendLine("  " + t.name + ": " + Percent(image.fillAmount));
        RawImage raw = t.GetComponent<RawImage>();
        // The && parts bind first: a picture is either a sprite image that is not a button's own
        // image, or a raw image holding a texture.
        if (image != null && button == null && image.sprite != null || raw != null && raw.texture != null) sb.AppendLine("  " + t.name + ": picture");
        if (button != null && button.enabled)
        {
            // Buttons are made with a RectTransform, so this cast holds; a nonzero x is rounded
            // and shown, so the screenshot button at 236 reads "screenshot(x=236)".
            float x = ((RectTransform)t).anchoredPosition.x;
            clickable.Append(" " + t.name + (x != 0 ? "(x=" + x.ToString("0", CultureInfo.InvariantCulture) + ")" : ""));
        }
        for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), sb, clickable);
    }

    /// <summary>
    /// Always shows a sign and one decimal: 2.34 gives "+2.3", -0.5 gives "-0.5" and 0 gives
    /// "+0.0".
    /// </summary>
    static string Signed(float f) { return (f >= 0 ? "+" : "") + f.ToString("0.0", CultureInfo.InvariantCulture); }

    /// <summary>
    /// A 0–1 fraction as a rounded percentage: 0.456 gives "46%".
    /// </summary>
    static string Percent(float f) { return (int)Math.Round(f * 100) + "%"; }

    public string Look()
    {
        StringBuilder sb = new StringBuilder();
        Ninja player = scene.player;
        if (!player.gameObject.activeSelf) return "The game is not running.\n";
        Vector3 at = player.transform.position;
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "You: {0} at ({1:0.0}, {2:0.0}), level {3}, score {4}, axes {5}/{6}{7}{8}",
            player.name, at.x, at.y, player.level, player.score, player.ownedAxes.Count, player.slotCount,
            player.isRaging ? ", RAGE" : "", player.isDead ? ", dead" : ""));
        Camera cam = scene.playerController.gameCamera;
        // h is the camera's half-height in world units and w is its half-width by screen aspect: a
        // size of 15 on 1920x1080 gives a w of about 26.7.
        float h = cam.orthographicSize, w = h * UnityEngine.Screen.width / UnityEngine.Screen.height;
        foreach (string tag in new[] { "Ninja", "Axe", "Piece" })
            foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
            {
                Vector3 d = go.transform.position - at;
                // Skips anything outside the camera's view around the player, and the player
                // itself.
                if (Math.Abs(d.x) > w || Math.Abs(d.y) > h || go == player.gameObject) continue;
                string what;
                if (tag == "Ninja")
                {
                    Ninja ninja = go.GetComponent<Ninja>();
                    // The body child is also tagged Ninja but has no Ninja component, so it is
                    // skipped here.
                    if (ninja == null) continue;
                    what = "Fighter " + ninja.name + ", level " + ninja.level + ", axes " + ninja.ownedAxes.Count + (ninja.isRaging ? ", RAGE" : "") + (ninja.isDead ? ", dead" : "");
                }
                else if (tag == "Axe")
                {
                    Axe axe = go.GetComponent<Axe>();
                    // Only axes under the idle-axes parent are reported; axes held under a
                    // fighter's axes object are not.
                    if (go.transform.parent != scene.game.idleAxesParent) continue;
                    what = axe.isIdle ? "Axe on the ground" : "Axe flying";
                }
                else what = "Piece";
                // Positions are offsets from the player, not world coordinates.
                sb.AppendLine("  " + what + " at (" + Signed(d.x) + ", " + Signed(d.y) + ")");
            }
        return sb.ToString();
    }
}
