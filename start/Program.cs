// The start program: the engine's part. It builds "Main", runs the frame loop of the engine
// stand-in paced in real time, and reads one command a line from standard input until it ends:
//   tap NAME | hold NAME | release NAME | key NAME | wait SECONDS | move NAME X Y | show NAME
//   | collide NAME OTHER VX VY
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>Runs typed commands against the engine stand-in; the tests drive it the same way.</summary>
public class Session {
    /// <summary>
    /// Each frame advances the game by 1/60 s, so "wait 1" runs 60 frames and "wait 0.5" runs 30.
    /// </summary>
    public const float frameTime = 1f / 60f;
    /// <summary>Half the width and height of the screen, in world units around the camera at (0, 0).</summary>
    const float viewWidth = 12.5f, viewHeight = 7f;
    /// <summary>
    /// When false, frames run back to back without sleeping, so a command takes no wall-clock time
    /// beyond its work.
    /// </summary>
    private readonly bool realTime;
    /// <summary>
    /// Maps an object name given to "hold" to the finger id pressed on it, so a later "release"
    /// with the same name can lift that finger.
    /// </summary>
    private readonly Dictionary<string, int> heldFingers = new Dictionary<string, int>();
    /// <summary>
    /// Increases with every tap and hold and is never reused, so no two touches share a finger id.
    /// </summary>
    private int nextFinger;
    /// <summary>
    /// The earliest wall-clock time at which the next real-time frame may start.
    /// </summary>
    private DateTime nextFrameAt = DateTime.UtcNow;

    public Session(bool realTime) {
        this.realTime = realTime;
        // The engine is reset first, then Scenes.Build is installed as the scene builder before
        // "Main" is loaded.
        Engine.Reset();
        Engine.sceneBuilder = Scenes.Build;
        Engine.LoadScene("Main");
    }

    public void Frame() {
        if (realTime) {
            // Sleeps only for what is left of the 1/60 s slot. If a command already took longer,
            // the wait is negative and the frame runs at once. The next deadline is measured from
            // now, so late frames are not made up in a burst.
            TimeSpan wait = nextFrameAt - DateTime.UtcNow;
            if (wait > TimeSpan.Zero) {
                Thread.Sleep(wait);
            }
            nextFrameAt = DateTime.UtcNow.AddSeconds(frameTime);
        }
        // The game always steps by frameTime, however much real time has passed.
        Engine.Frame(frameTime);
    }

    public void Wait(float seconds) {
        // The frame count rounds seconds / frameTime: 0.01 s gives 0.6, which rounds to 1 frame,
        // and 0 s gives none. The loop also stops early once the engine reports quit.
        for (int i = 0; i < Mathf.RoundToInt(seconds / frameTime) && !Engine.quit; i++) {
            Frame();
        }
    }

    /// <summary>Carries out one command line, with the frames it takes.</summary>
    public void Run(string line) {
        // Runs of spaces count as one separator. Blank lines and lines starting with "#" do
        // nothing and take no frame.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) {
            return;
        }
        // The second word is looked up for every command. Only "key" and "wait" may name no
        // object, since their argument is a key or a number.
        GameObject target = words.Length > 1 ? Engine.FindAny(words[1]) : null;
        if (words[0] != "key" && words[0] != "wait" && target == null) {
            Engine.Log("no object " + (words.Length > 1 ? words[1] : "named"));
            return;
        }
        // The touch point is the target's position with z dropped; for "key" and "wait" it is the
        // origin.
        Vector2 at = target == null ? Vector2.zero : (Vector2)target.transform.position;
        // Taps and holds must land within ±12.5 by ±7 of the origin. An object at x = 25 is
        // refused, with no frame run.
        if ((words[0] == "tap" || words[0] == "hold") && (Mathf.Abs(at.x) > viewWidth || Mathf.Abs(at.y) > viewHeight)) {
            Engine.Log(words[1] + " is off the screen");
            return;
        }
        switch (words[0]) {
            // A tap presses for one frame and releases on the next, so it costs two frames, and
            // its finger id is used up.
            case "tap":
                Engine.TouchDown(nextFinger, at);
                Frame();
                Engine.TouchUp(nextFinger++);
                Frame();
                break;
            case "hold":
                // A hold stays down across later commands until "release" names the same object.
                heldFingers[words[1]] = nextFinger;
                Engine.TouchDown(nextFinger++, at);
                Frame();
                break;
            case "release":
                // Releasing a name that was never held still runs one frame.
                if (heldFingers.Remove(words[1], out int finger)) {
                    Engine.TouchUp(finger);
                }
                Frame();
                break;
            case "key":
                // The key name is matched case-insensitively. A name that is no KeyCode makes
                // Enum.Parse throw out of Run.
                Engine.PressKey(Enum.Parse<KeyCode>(words[1], true));
                Frame();
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "move":
                // Words 2 and 3 are the new x and y. Any body's velocity is zeroed so the object
                // does not carry its old speed away from the new spot.
                target.transform.position = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                Rigidbody2D body = target.GetComponent<Rigidbody2D>();
                if (body != null) {
                    body.velocity = Vector2.zero;
                }
                Frame();
                break;
            case "collide":
                // The second name must carry a Rigidbody2D. Words 3 and 4 are the velocity handed
                // to Engine.Collide.
                GameObject hitter = words.Length > 2 ? Engine.FindAny(words[2]) : null;
                Rigidbody2D other = hitter == null ? null : hitter.GetComponent<Rigidbody2D>();
                if (other == null) {
                    Engine.Log("no body " + (words.Length > 2 ? words[2] : "named"));
                    return;
                }
                Engine.Collide(target, other, new Vector2(float.Parse(words[3], CultureInfo.InvariantCulture), float.Parse(words[4], CultureInfo.InvariantCulture)));
                Frame();
                break;
            case "show":
                // "show" only logs, without running a frame.
                Engine.Log(Show(target));
                break;
            default:
                Engine.Log("unknown command " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Builds one log line from the name, active state and 2D position, then appends text, sprite,
    /// velocity and play count for whichever of those components the object has.
    /// </summary>
    public static string Show(GameObject o) {
        string line = o.name + (o.activeInHierarchy ? " active" : " inactive") + " at " + (Vector2)o.transform.position;
        if (o.GetComponent<TextMesh>() != null) { line += " text \"" + o.GetComponent<TextMesh>().text + "\""; }
        if (o.GetComponent<SpriteRenderer>() != null) { line += " sprite " + o.GetComponent<SpriteRenderer>().sprite; }
        if (o.GetComponent<Rigidbody2D>() != null) { line += " velocity " + o.GetComponent<Rigidbody2D>().velocity; }
        if (o.GetComponent<Animator>() != null) { line += " played " + o.GetComponent<Animator>().timesPlayed; }
        return line;
    }
}

public static class Program {
    public static void Main() {
        // The real-time session paces frames at 60 per second while commands arrive.
        Session session = new Session(true);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        // Reading stdin blocks, so it runs on its own thread, letting the main loop keep running
        // frames between lines. At end of input, CompleteAdding marks the queue finished. The
        // thread is a background one, so it does not keep the process alive after the loop ends.
        Thread reader = new Thread(() => {
            string line;
            while ((line = Console.ReadLine()) != null) {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();
        // IsCompleted turns true only after input has ended and every queued line has been taken,
        // so no trailing command is dropped. TryTake does not block; with no line waiting, an idle
        // frame runs instead.
        while (!Engine.quit && !lines.IsCompleted) {
            if (lines.TryTake(out string line)) {
                session.Run(line);
            } else {
                session.Frame();
            }
        }
    }
}
