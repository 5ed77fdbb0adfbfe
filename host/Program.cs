// Host (Unity's part): the start program and GameHost, which runs frames and the player's commands.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UltimateFishmaster;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// dotnet run --project host -- [--save DIR] [--remote] [script]; without a script the commands come from stdin.
        /// </summary>
        public static int Main(string[] args)
        {
            string save = null;
            string script = null;
            bool remote = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--save" && i + 1 < args.Length)
                {
                    save = args[++i];
                }
                else if (args[i] == "--remote")
                {
                    remote = true;
                }
                else
                {
                    script = args[i];
                }
            }

            GameHost host = new GameHost(save, remote, Console.Out);
            using (TextReader input = script != null ? new StreamReader(script) : Console.In)
            {
                host.Run(input);
            }
            return 0;
        }
    }

    /// <summary>
    /// The engine's part: builds the start-up scene, builds the game scene when it loads, runs frames and delivers input.
    /// Each instance is a fresh run (engine and game statics reset), so tests can make one per test.
    /// </summary>
    public class GameHost
    {
        public const float StartUpLimit = 30f;

        private readonly TextWriter _output;

        public bool IsQuit { get { return Application.isQuitRequested; } }

        /// <param name="saveDir">save folder (GAME_SAVE_DIR); null keeps the current setting</param>
        /// <param name="output">where command results go; null drops them</param>
        public GameHost(string saveDir = null, bool remote = false, TextWriter output = null)
        {
            _output = output ?? TextWriter.Null;
            if (saveDir != null)
            {
                Directory.CreateDirectory(saveDir);
                Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Path.GetFullPath(saveDir));
            }

            EngineHost.Reset();
            ResetStatics(typeof(Main).Assembly);
            ResetStatics(typeof(UnityEngine.Object).Assembly);
            SceneManager.sceneLoaded += OnSceneLoaded;

            StartScene.Build(remote);
            // Like the device showing the game: frames run until the game scene has started.
            for (float time = 0; time < StartUpLimit && !IsGameStarted(); time += EngineHost.FrameTime)
            {
                EngineHost.Frame();
            }
            EngineHost.Frame();
        }

        public void Run(TextReader input)
        {
            string line;
            while (!IsQuit && (line = input.ReadLine()) != null)
            {
                Execute(line);
            }
        }

        /// <summary>
        /// Runs one command line; returns false if it was not understood.
        /// </summary>
        public bool Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return true;
            }

            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "wait":
                    EngineHost.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
                    return true;
                case "click":
                    return Click(arg);
                case "hold":
                case "release":
                    EngineHost.SetMouse(parts[0] == "hold", new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
                    return true;
                case "key":
                    if (arg == "escape")
                    {
                        EngineHost.PressKey(KeyCode.Escape);
                        return true;
                    }
                    break;
                case "focus":
                    EngineHost.SetFocus(arg == "on");
                    return true;
                case "pause":
                    EngineHost.SetPause(arg == "on");
                    return true;
                case "show":
                    _output.Write(Show());
                    return true;
                case "quit":
                    EngineHost.Quit();
                    return true;
            }
            _output.WriteLine("unknown command: " + line);
            return false;
        }

        /// <summary>
        /// What the player sees: the shown panels and windows, the active labels, money and the session timer.
        /// </summary>
        public string Show()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("panels: " + string.Join(", ", GameSceneUi.Panels.Where(p => p != null && p.gameObject.activeInHierarchy).Select(p => p.name)));
            foreach (Text label in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                if (label.enabled && label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
                {
                    text.AppendLine("  " + Name(label.transform) + ": " + label.text.Replace("\n", " | "));
                }
            }
            foreach (TextMesh label in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            {
                if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
                {
                    text.AppendLine("  " + Name(label.transform) + ": " + label.text.Replace("\n", " | "));
                }
            }
            if (Main.Instance != null && Main.Instance.Timer != null)
            {
                text.AppendLine("money: " + Main.Instance.Save.GameData.Money);
                text.AppendLine("timer: " + Main.Instance.Timer.GetTime().ToString("0.00", CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }

        private bool Click(string nameOrPath)
        {
            GameObject target = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.gameObject.activeInHierarchy && Matches(t, nameOrPath))
                .Select(t => t.gameObject)
                .FirstOrDefault(go => go.GetComponent<Button>() != null || go.GetComponent<IPointerDownHandler>() != null || go.GetComponent<IPointerUpHandler>() != null);
            if (target == null)
            {
                _output.WriteLine("no active button: " + nameOrPath);
                return false;
            }

            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(new PointerEventData(null));
            }
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(new PointerEventData(null));
            }
            Button button = target.GetComponent<Button>();
            if (button != null && button.enabled && button.interactable)
            {
                button.onClick.Invoke();
            }
            return true;
        }

        /// <summary>
        /// A name matches the object's name; a path "A/B" matches the end of the object's hierarchy path.
        /// </summary>
        private static bool Matches(Transform transform, string nameOrPath)
        {
            string[] names = nameOrPath.Split('/');
            for (int i = names.Length - 1; i >= 0; i--, transform = transform.parent)
            {
                if (transform == null || transform.name != names[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static string Name(Transform transform)
        {
            return transform.parent != null ? transform.parent.name + "/" + transform.name : transform.name;
        }

        private static bool IsGameStarted()
        {
            return Main.Instance != null && Main.Instance.Timer != null;
        }

        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "game")
            {
                GameScene.Build();
            }
        }

        /// <summary>
        /// Static fields as in a fresh process, for the game's types and the outside stand-ins (the engine's own
        /// types are left to EngineHost.Reset; Unity IAP is an outside service): numbers and flags back to default,
        /// engine objects and delegates dropped, kept collections emptied, other objects (lists, events, lazily made
        /// singletons) replaced by new ones.
        /// </summary>
        private static void ResetStatics(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                string space = type.Namespace ?? string.Empty;
                if (type.ContainsGenericParameters || (space.StartsWith("UnityEngine") && space != "UnityEngine.Purchasing"))
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.IsLiteral ? null : field.GetValue(null);
                    if (value == null || value is string)
                    {
                        continue;
                    }
                    if (field.IsInitOnly)
                    {
                        if (!(value is Array))
                        {
                            (value as IList)?.Clear();
                        }
                        (value as IDictionary)?.Clear();
                        continue;
                    }
                    Type valueType = value.GetType();
                    bool renew = !(value is UnityEngine.Object) && !(value is Delegate) && valueType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                    field.SetValue(null, renew ? Activator.CreateInstance(valueType, true) : valueType.IsValueType ? Activator.CreateInstance(valueType) : null);
                }
            }
        }
    }
}
