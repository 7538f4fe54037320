// The start: does the engine's part and no more. It builds the scene as the Unity scene holds it, runs the
// frames, and turns command lines into what a person does with mouse and keyboard (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using MaterialUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scene
{
    /// <summary>
    /// Builds every object the commands rely on, in order: reset the engine, point persistent
    /// storage at dataPath (creating the folder), then one root object carrying the controllers.
    /// GameController gets its UIController, APIhandler and ScreenHandler references set directly.
    /// </summary>
    public static void Build(string dataPath, Action<string> output)
    {
        Engine.Reset();
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        GameObject root = new GameObject("GameController");
        GameController game = root.AddComponent<GameController>();
        Language language = root.AddComponent<Language>();
        UIController ui = root.AddComponent<UIController>();
        ScreenHandler screens = root.AddComponent<ScreenHandler>();
        game.UIControllerInstance = ui;
        game.APIhandlerInstance = root.AddComponent<APIhandler>();
        game.ScreenHandlerInstance = screens;
        root.AddComponent<MovieInformation>();
        root.AddComponent<SeriesInformation>();

        // These listeners link widget changes to controller methods. That way an assignment such
        // as setting a Toggle's isOn reaches the same method a click would.
        language.LanguageSlider.onValueChanged.AddListener(value => language.ChangeLanguage());
        game.AutoUpdateToggleChannel.onValueChanged.AddListener(on => game.SetAutoUpdateChannels());
        game.AutoUpdateToggleEpg.onValueChanged.AddListener(on => game.SetAutoUpdateEpg());
        // Three toggles share one ToggleGroup, and every change on any of them calls
        // SetStreamFormat.
        ToggleGroup formats = new GameObject("StreamFormat").AddComponent<ToggleGroup>();
        Toggle[] formatToggles = new[] { "StreamFormatDefault", "StreamFormatTs", "StreamFormatM3u8" }.Select(name => new GameObject(name).AddComponent<Toggle>()).ToArray();
        foreach (Toggle toggle in formatToggles)
        {
            toggle.group = formats;
            toggle.onValueChanged.AddListener(on => game.SetStreamFormat());
        }
        // StreamFormatToggle is non-public, so it is set by reflection, in the order Default, Ts,
        // M3u8. If the field is renamed, GetField returns null and Build fails here.
        typeof(GameController).GetField("StreamFormatToggle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, formatToggles);

        // The login inputs are parented under MagPortalLoginPanel, so they are active in the
        // hierarchy only while that panel is open.
        foreach (InputField field in new[] { ui.NickName_InputField, ui.UserName_InputField, ui.Password_InputField, ui.Link_InputField })
        {
            field.transform.SetParent(screens.MagPortalLoginPanel.transform);
            field.gameObject.AddComponent<OnFocushandler>();
        }
        foreach (Text label in new[] { language.Live, language.Movies, language.Series, language.Catchup, language.Logout })
        {
            // Each dashboard label gets a parent named after the label plus "Button". That parent
            // carries OnMouseHandler, so it is the name to give a pointer command.
            GameObject button = new GameObject(label.name + "Button");
            button.transform.SetParent(screens.DashboardPanel.transform);
            button.AddComponent<OnMouseHandler>();
            label.transform.SetParent(button.transform);
        }

        // Prefabs are created inactive. Target prefers an active object over an inactive one of
        // the same name, and clones are switched on by their users.
        GameObject entry = Hidden("ManageUserEntry");
        entry.AddComponent<Button>();
        screens.ManageUserPrefab = entry.AddComponent<ManageUser>();
        GameObject row = Hidden("SeriesRow");
        row.AddComponent<IPTVSeriesItems>();
        Hidden("SeriesPanel").AddComponent<IPTVInfinitySeries>().infinityScrollView.itemPrefab = row;
        // Output is attached only once the scene is complete.
        Application.Output = output;
    }

    private static GameObject Hidden(string name)
    {
        GameObject panel = new GameObject(name);
        panel.SetActive(false);
        return panel;
    }

    /// <summary>One command, then one frame.</summary>
    public static void Run(string line)
    {
        // Blank lines and lines starting with # return before Engine.Frame, so they use up no
        // frame.
        line = line.TrimStart();
        if (line.Trim().Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        try
        {
            Engine.Frame(Do(line));
        }
        catch (Exception e)
        {
            // Reflection wraps errors thrown inside invoked methods in TargetInvocationException.
            // Unwrapping shows the method's own message. A failed command runs no frame.
            Application.Output("[error] " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
    }

    /// <summary>
    /// Returns the key to press during this command's frame, or null for none.
    /// </summary>
    private static KeyCode? Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // This is the most recently found dialog. With no dialog open, yes or no throw and are
        // reported as an error.
        DialogAlert dialog = Object.FindObjectsOfType<DialogAlert>().LastOrDefault();
        switch (words[0])
        {
            case "key":
                // For example, "key Return" parses to KeyCode.Return, which Run passes to
                // Engine.Frame.
                return Enum.Parse<KeyCode>(words[1]);
            case "yes":
                dialog.AffirmativeButtonClicked();
                return null;
            case "no":
                dialog.DismissiveButtonClicked();
                return null;
            case "show":
                object value = Value(words[1], out _, out _);
                // Text-like values print with ToString, and null prints as an empty line. Anything
                // else is printed as JSON.
                Application.Output(value is string || value is Object || value == null || value.GetType().IsPrimitive || value is Vector3 ? value + "" : JsonSerializer.Serialize(value, JsonUtility.Options));
                return null;
            case "pointer":
                // "pointer Click X Right" uses the Right button, and the button defaults to Left.
                // The event word is built into IPointerClickHandler, and that interface's first
                // method is called on every component of X that implements it.
                PointerEventData data = new PointerEventData { button = words.Length > 3 ? Enum.Parse<PointerEventData.InputButton>(words[3]) : PointerEventData.InputButton.Left };
                foreach (Component c in (GameObject.Find(words[2]) ?? throw new Exception("nothing shown is named " + words[2])).GetComponents<Component>())
                {
                    c.GetType().GetInterface("IPointer" + words[1] + "Handler")?.GetMethods()[0].Invoke(c, new object[] { data });
                }
                return null;
        }
        // Keyword commands are tried first, so "show a = b" is still a show. " = " must be
        // surrounded by spaces and cannot come first.
        int equals = line.IndexOf(" = ");
        if (equals > 0)
        {
            Assign(line.Substring(0, equals), line.Substring(equals + 3));
            return null;
        }
        int dot = words[0].LastIndexOf('.');
        // Everything before the last dot is handed whole to Target as one name, so only
        // NAME.Method resolves, not a deeper path.
        foreach (object holder in Holders(Target(words[0].Substring(0, dot))))
        {
            // The method is chosen by name and by parameter count equal to the number of words
            // after the command. The GameObject is searched first, then its components in order.
            MethodInfo method = holder.GetType().GetMethods().FirstOrDefault(m => m.Name == words[0].Substring(dot + 1) && m.GetParameters().Length == words.Length - 1);
            if (method != null)
            {
                object result = method.Invoke(holder, method.GetParameters().Select((p, i) => Parse(words[i + 1], p.ParameterType)).ToArray());
                // Methods returning IEnumerator are run as coroutines on the holder rather than
                // just created.
                if (result is IEnumerator routine)
                {
                    ((MonoBehaviour)holder).StartCoroutine(routine);
                }
                return null;
            }
        }
        throw new Exception("no method " + words[0]);
    }

    /// <summary>
    /// InputField, Toggle and Dropdown are set through their own value properties rather than by
    /// replacing the member that holds them. Toggle takes true or false in any case; Dropdown takes
    /// an option index.
    /// </summary>
    private static void Assign(string path, string text)
    {
        object current = Value(path, out object holder, out MemberInfo member);
        if (current is InputField input)
        {
            input.text = text;
        }
        else if (current is Toggle toggle)
        {
            toggle.isOn = bool.Parse(text);
        }
        else if (current is Dropdown dropdown)
        {
            dropdown.value = int.Parse(text);
        }
        else if (member is FieldInfo field)
        {
            field.SetValue(holder, Parse(text, field.FieldType));
        }
        else
        {
            ((PropertyInfo)member).SetValue(holder, Parse(text, ((PropertyInfo)member).PropertyType));
        }
    }

    private static object Parse(string text, Type type)
    {
        // A string target takes the text verbatim, so no quotes are needed. Other types are read
        // as JSON, so "3" gives int 3 and "true" gives bool true.
        return type == typeof(string) ? text : JsonSerializer.Deserialize(text, type, JsonUtility.Options);
    }

    // NAME.member.member: NAME is a GameObject's name or a component's type name; a GameObject's members
    // include those of its components.
    private static object Value(string path, out object holder, out MemberInfo member)
    {
        string[] names = path.Split('.');
        object value = Target(names[0]);
        holder = null;
        member = null;
        foreach (string name in names.Skip(1))
        {
            string memberName = name;
            holder = Holders(value).FirstOrDefault(h => h.GetType().GetMember(memberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any()) ?? throw new Exception("no member " + path);
            member = holder.GetType().GetMember(memberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)[0];
            value = member is FieldInfo f ? f.GetValue(holder) : ((PropertyInfo)member).GetValue(holder);
        }
        return value;
    }

    private static object Target(string name)
    {
        GameObject[] all = Object.FindObjectsOfType<GameObject>(true);
        // Inactive objects are included, but sorting on !activeInHierarchy puts active ones first,
        // because false orders before true. Only when no GameObject has the name does it fall back
        // to the first component whose type name matches.
        return (object)all.Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault()
            ?? all.SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == name)
            ?? throw new Exception("nothing named " + name);
    }

    private static IEnumerable<object> Holders(object target)
    {
        // A GameObject's holders are the object itself followed by its components. Any other value
        // stands alone.
        return target is GameObject g ? new object[] { g }.Concat(g.GetComponents<Component>()) : new[] { target };
    }
}
