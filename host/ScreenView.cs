// The `screen` command: prints what a player would see: the active UI (panels, texts, toggles,
// sliders, bars, images, buttons), the world near the camera, and the sounds played since the last
// screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;

public static class ScreenView
{
    public static void Print()
    {
        // Slow motion is shown only when timeScale is not 1.
        Console.WriteLine("== screen at " + Time.time.ToString("0.00") + " s: " + GameManager.gameState + ", menu " + GameGUI.startMenuState
            + (Time.timeScale != 1 ? ", slow motion " + Time.timeScale : ""));
        Console.WriteLine("status: smiles " + GameManager.funOMeter + ", shroomz " + GameManager.currShroomzCount + ", lives " + GameManager.lives + "/" + GameManager.startLives
            + ", speed " + GameManager.animSpeed.ToString("0.00") + ", difficulty " + GameManager.currentDifficulty
            + ", distance " + GameManager.runDistance.ToString("0.#") + ", time " + GameManager.runTime + " s, collisions " + GameManager.collisionsCount);
        // UI is printed only when an object named Canvas exists, which is true in scene 1.
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null) PrintUi(canvas.transform, "");
        PrintWorld();
        Console.WriteLine("pools: tiles " + PoolManager.poolTiles.Count + ", smiles " + PoolManager.pooledSmiles.Count + ", shroomz " + PoolManager.pooledShroomz.Count
            + ", bonuses " + PoolManager.pooledPowerUPs.Count + ", obstacles " + PoolManager.pooledObstacles.Count);
        AudioSource music = SoundManager.musicAudioSourceStatic;
        // The chaser volume comes from the first Enemy's AudioSource.
        AudioSource chaser = UnityEngine.Object.FindObjectsOfType<Enemy>().Select(e => e.GetComponent<AudioSource>()).FirstOrDefault();
        if (music != null)
            Console.WriteLine("audio: music " + music.clip.name + (music.isPlaying ? " playing" : " paused") + ", volume " + music.volume.ToString("0.00")
                + ", pitch " + music.pitch.ToString("0.00") + (chaser != null ? "; chaser volume " + chaser.volume.ToString("0.00") : ""));
        if (AudioSource.played.Count > 0)
            Console.WriteLine("sounds: " + string.Join(", ", AudioSource.played.GroupBy(s => s).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""))));
        if (ParticleSystem.emitted.Count > 0)
            Console.WriteLine("particles: " + string.Join(", ", ParticleSystem.emitted.Select(p => p.Key + " x" + p.Value)));
        // Both logs are cleared on every call, printed or not, so the next screen lists only what
        // happened since this one.
        AudioSource.played.Clear();
        ParticleSystem.emitted.Clear();
    }

    static void PrintUi(Transform t, string path)
    {
        // activeSelf checks only the object's own flag. An inactive object hides its whole
        // subtree.
        if (!t.gameObject.activeSelf) return;
        foreach (Transform child in Enumerable.Range(0, t.childCount).Select(t.GetChild))
        {
            string at = path + child.name;
            if (!child.gameObject.activeSelf) continue;
            Animator animator = child.GetComponent<Animator>();
            // Animator parameters, when there are any, are appended as [name=value, ...].
            string flags = animator == null || animator.Parameters.Count == 0 ? "" : " [" + string.Join(", ", animator.Parameters.Select(p => p.Key + "=" + p.Value)) + "]";
            Text text = child.GetComponent<Text>();
            // A text is printed only when it is enabled and non-empty, with newlines shown as \n.
            if (text != null && text.enabled && text.text.Length > 0) Console.WriteLine("  text " + at + ": \"" + text.text.Replace("\n", "\\n") + "\"" + flags);
            if (child.GetComponent<Button>() != null) Console.WriteLine("  button " + at + flags);
            Toggle toggle = child.GetComponent<Toggle>();
            if (toggle != null) Console.WriteLine("  toggle " + at + ": " + (toggle.isOn ? "on" : "off"));
            Slider slider = child.GetComponent<Slider>();
            if (slider != null) Console.WriteLine("  slider " + at + ": " + slider.value);
            LayoutElement bar = child.GetComponent<LayoutElement>();
            // A LayoutElement is shown as a bar of its preferredWidth, as on Lives.
            if (bar != null) Console.WriteLine("  bar " + at + ": " + bar.preferredWidth);
            if (child.GetComponent<Image>() != null) Console.WriteLine("  image " + at);
            RawImage image = child.GetComponent<RawImage>();
            if (image != null && image.enabled) Console.WriteLine("  image " + at + ": " + (image.texture == null ? "(none)" : image.texture.name)
                + (image.rectTransform.localScale.x < 0 ? " mirrored" : "") + " size " + image.rectTransform.sizeDelta);
            // Paths are built below the canvas, such as StartPanel/MainMenu/Play.
            PrintUi(child, at + "/");
        }
    }

    static void PrintWorld()
    {
        // Only enabled cameras are listed.
        Camera[] cameras = UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        Tonemapping tone = UnityEngine.Object.FindObjectsOfType<Tonemapping>().FirstOrDefault();
        FirstPersonController fpc = UnityEngine.Object.FindObjectsOfType<FirstPersonController>().FirstOrDefault();
        Console.WriteLine("cameras: " + string.Join(", ", cameras.Select(c => c.name)) + (tone != null ? "; exposure " + tone.exposureAdjustment : "")
            + (fpc != null ? "; gyro " + fpc.m_MouseLook.XGyroSensitivity + "/" + fpc.m_MouseLook.YGyroSensitivity : "")
            + (UnityEngine.Screen.sleepTimeout == SleepTimeout.NeverSleep ? "; the screen stays on" : ""));
        Tile tile = AnimationManager.currTile;
        if (tile != null)
            Console.WriteLine("tile " + tile.name + ": frame " + CameraAnimation.currFrame + " of " + tile.cameraAnimation.framesSeqs.Length
                + ", turn offered " + ControlInputs.dirCodeN + ", committed " + ControlInputs.currMoveDirection);
        Transform runner = Player.playerTransform;
        // With no runner, the runner and near lines are skipped.
        if (runner == null) return;
        Console.WriteLine("runner " + runner.parent.name + ": " + Player.playerState + ", " + Describe(Player.animator)
            + (Player.autoAvoiding ? ", auto-avoiding" : "") + ", chaser " + Enemy.pathAnimValue.ToString("0.0") + " behind");
        Vector3 camera = CameraParent.cameraParentTransform.position;
        List<string> near = new List<string>();
        foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>())
        {
            // Only enabled, non-UI renderers within 20 units of the camera parent are listed.
            if (!r.enabled || r.transform is RectTransform || Vector3.Distance(r.transform.position, camera) > 20) continue;
            // Body and Cap renderers report their parent's name, so a pooled smile shows as Smile,
            // not Body.
            Transform shown = r.name == "Body" || r.name == "Cap" ? r.transform.parent : r.transform;
            // Positions are in the runner's local space: z is ahead and x is to the right.
            Vector3 p = runner.InverseTransformPoint(shown.position);
            near.Add(shown.name + " (" + p.z.ToString("0.0") + " ahead, " + p.x.ToString("0.0") + " right)");
        }
        // Distinct merges identical entries, such as two Sparks at one spot.
        Console.WriteLine("near: " + string.Join(", ", near.Distinct()));
    }

    static string Describe(Animator animator)
    {
        string[] states = { "Run Tree", "Jump Tree", "Avoiding Tree", "Collision Tree" };
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        // "?" stands for a state outside the four names, and "frozen " is added when the animator
        // is disabled.
        return (animator.enabled ? "" : "frozen ") + (states.FirstOrDefault(info.IsName) ?? "?");
    }
}
