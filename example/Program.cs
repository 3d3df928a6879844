/*
 * Runs the game without a screen. SceneBuilder.Build makes the scene, and one Host.Frame shows the
 * menu. Each command line then does one of three things: it calls a UI handler, it saves a
 * preference and asks GameManager to apply it, or it plays frames. A status line from Print
 * follows each command. A bad argument or an unknown command prints an error and skips that line.
 */
using System;
using Assets.Scripts.Game.Core;
using Assets.Scripts.Game.UI;
using engine.utils;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Plays Unity's part: loads the scene, runs frames at 60 a second and passes on the player's
    /// commands from standard input, printing one status line after loading and after each command.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Seconds played by wait commands only; the frame played right after Build is not counted,
        /// so the first status line shows t=0.00.
        /// </summary>
        static float _time;

        public static void Main()
        {
            SceneBuilder.Build();
            // This first frame gives each behaviour its Start, such as MenuUI showing the menu,
            // before anything is printed.
            Host.Frame(SceneBuilder.FrameSeconds);
            Print();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                // With no second word arg is empty, so both parses fail and every guarded case
                // below falls to its bad-number branch.
                var arg = words.Length > 1 ? words[1] : "";
                var isNumber = float.TryParse(arg, out var number);
                // Only the literal text 0 or 1 counts as a flag, so number then holds exactly that
                // value for the shadow and sound cases.
                var isFlag = arg == "0" || arg == "1";
                switch (words[0])
                {
                    case "play":
                        MenuUI.inst.OnClickStart();
                        break;
                    case "tap":
                        MainUI.inst.OnClickScreen();
                        break;
                    case "revive":
                        MainUI.inst.OnClickFH();
                        break;
                    case "close":
                        MainUI.inst.OnClickClose();
                        break;
                    case "wait" when isNumber && number >= 0:
                        // The frame count is rounded: wait 0.5 plays 30 frames, wait 0.01 plays 1
                        // (0.6 rounds up), and wait 0.005 plays none.
                        for (int i = (int)Math.Round(number / SceneBuilder.FrameSeconds); i > 0; i--)
                        {
                            Host.Frame(SceneBuilder.FrameSeconds);
                            _time += SceneBuilder.FrameSeconds;
                        }
                        break;
                    // The range 0 to 34 matches the car models SceneBuilder registers.
                    case "car" when int.TryParse(arg, out var id) && id >= 0 && id <= 34:
                        // Saved as the shop would save the choice.
                        PlayerPrefs.SetInt("selectModelId", id);
                        GameManager.inst.ReLoadCarModel();
                        break;
                    case "shadow" when isFlag:
                        PlayerPrefs.SetInt("isShadow", (int)number);
                        GameManager.inst.AutoSetShadow();
                        break;
                    case "sound" when isFlag:
                        Sounds.inst.IsSound = number == 1;
                        break;
                    case "quit":
                        return;
                    // These labels are reached only when the guarded case of the same name
                    // rejected its argument; continue then skips the status line.
                    case "wait":
                    case "car":
                    case "shadow":
                    case "sound":
                        Console.WriteLine("bad number: " + line);
                        continue;
                    default:
                        Console.WriteLine("unknown command: " + line);
                        continue;
                }
                Print();
            }
        }

        static void Print()
        {
            var car = Car.inst._transform;
            var forward = car.forward;
            // Atan2 of x over z gives degrees from +z toward +x. The starting car, turned 45°
            // about y, faces (0.71, 0, 0.71) and prints heading=45.
            var heading = Math.Atan2(forward.x, forward.z) * 180 / Math.PI;
            var corner = SceneBuilder.NextCorner()._transform.position;
            var main = MainUI.inst;
            // The main screen's sub-flags are listed only while that screen is shown, since they
            // can stay set after HideUI.
            var ui = (MenuUI.inst._isShow ? " menu" : "") + (main._isShow ? " main" : "")
                + (main._isShow && main._isShowScore ? " score" : "") + (main._isShow && main._isShowTeachTip ? " tip" : "")
                + (main._isShow && main._isShowFHDialog ? " revive" : "");
            Console.WriteLine($"t={_time:F2} {GameManager.inst._gameState} {GameManager.inst._screenState} car=({car.position.x:F1}, {car.position.z:F1}) " +
                $"heading={heading:F0} speed={Car.inst._speed:F2} score={Player.inst.GetScore()} best={Player.inst.GetMaxScore()} " +
                $"roads={SceneBuilder.Roads().Count} corner=({corner.x:F1}, {corner.z:F1}) ui:{ui} shadows={GameManager.inst._light.shadows}");
        }
    }
}
