// The host's part: plays the scene from typed lines, one user action a line, and prints what the window shows after each.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using TMPro;

public static class Program
{
    /// <summary>
    /// Printed after any line that is not an action and after any action that throws.
    /// </summary>
    const string strUsage = "actions: type main|preview|dialog TEXT | select main|preview ANCHOR FOCUS | press | click METHOD [ARG] | row spis|files N METHOD | wait SECONDS";

    public static void Main(string[] args)
    {
        // The folder name goes to Scene.Build as the watch drive name, and the uploader counts the
        // watch as connected when FOLDER/DOC exists.
        if (args.Length != 1)
        {
            Console.WriteLine("usage: dotnet run --project examples/Play -- FOLDER (the folder stands in for the watch's drive)");
            return;
        }
        AlrerixOfficeManager office = Scene.Build(args[0]);
        string strLine;
        while ((strLine = Console.ReadLine()) != null)
        {
            try
            {
                if (!Act(office, strLine))
                {
                    Console.WriteLine(strUsage);
                    continue;
                }
            }
            catch (Exception exception)
            {
                // GetBaseException unwraps the TargetInvocationException that reflection puts
                // around a throwing handler, so the handler's own message shows; the state is
                // still printed, as part of the action may have run.
                Console.WriteLine(exception.GetBaseException().Message);
                Console.WriteLine(strUsage);
            }
            PrintState(office);
        }
    }

    // One action of the user, then 0.1 s of frames; false for a line that is no action.
    public static bool Act(AlrerixOfficeManager office, string strLine)
    {
        // At most three parts, so the last keeps its spaces: "type main a b" gives words[2] = "a
        // b", and "select main 2 5" gives "2 5".
        string[] words = strLine.Split(' ', 3);
        AlrerixTextEditingManager editor = office.textEditManager;
        // Null for any second word but main or preview; the type and select cases that need a
        // field then fall to default and return false.
        TMP_InputField field = words.Length < 2 ? null : words[1] == "main" ? editor.mainTextInputField : words[1] == "preview" ? editor.previewTextInputField : null;
        switch (words[0])
        {
            case "type" when words.Length == 3 && words[1] == "dialog":
                // PressMouse only flags a press, which the first frame played at the end turns
                // into GetMouseButtonDown; the text change below fires its listeners at once.
                Engine.PressMouse();
                editor.spisTresciManager.spidAddDialogInputField.text = words[2];
                break;
            case "type" when words.Length == 3 && field != null:
                Engine.PressMouse();
                // Select fires onSelect while the field still holds its old text; the new text
                // then fires onValueChanged, and the caret goes to the end, with anchor and focus
                // both at the length.
                field.Select();
                field.text = words[2];
                field.stringPosition = words[2].Length;
                break;
            case "select" when words.Length == 3 && field != null:
                string[] positions = words[2].Split(' ');
                Engine.PressMouse();
                // Set before Select so onSelect handlers see the new selection: "select main 2 5"
                // gives anchor 2, focus 5, and a position past the text reads back as its length.
                field.selectionStringAnchorPosition = int.Parse(positions[0]);
                field.selectionStringFocusPosition  = int.Parse(positions[1]);
                field.Select();
                break;
            case "press" when words.Length == 1:
                Engine.PressMouse();
                break;
            case "click" when words.Length > 1:
                // Looked up on the editor, the spis manager and the browser in that order; no
                // match makes the line no action.
                if (!Click(new MonoBehaviour[] { editor, editor.spisTresciManager, office.watchBrowser }, words[1], words.Length == 3 ? words[2] : null))
                {
                    return false;
                }
                break;
            case "row" when words.Length == 3 && (words[1] == "spis" || words[1] == "files"):
                GameObject content = words[1] == "spis" ? editor.spisTresciManager.scrollListParentContent : office.watchBrowser.scrollListParentContent;
                string[] rowWords = words[2].Split(' ');
                // N counts the content's children from 0, and the row's first MonoBehaviour gets
                // the call; an N past the last row throws, and Main reports it.
                if (!Click(new[] { content.transform.GetChild(int.Parse(rowWords[0])).GetComponent<MonoBehaviour>() }, rowWords[1], null))
                {
                    return false;
                }
                break;
            case "wait" when words.Length == 2:
                // Invariant culture, so "0.5" parses in any locale; Play rounds to whole 1/60 s
                // frames, so 0.5 gives 30 frames.
                Engine.Play(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            default:
                return false;
        }
        // Each accepted action ends with 6 frames, so Update, due Invokes and coroutines react
        // before the state is printed.
        Engine.Play(0.1f);
        return true;
    }

    // A button's OnClick: the first behaviour with a public method of that name gets it, with the argument as an int or a string.
    static bool Click(MonoBehaviour[] behaviours, string strMethod, string strArgument)
    {
        foreach (MonoBehaviour behaviour in behaviours)
        {
            // Public methods only; an overloaded name throws AmbiguousMatchException.
            MethodInfo method = behaviour.GetType().GetMethod(strMethod);
            if (method != null)
            {
                ParameterInfo[] parameters = method.GetParameters();
                // One int parameter gets int.Parse of the argument, which throws when none was
                // given; any other parameter list gets the raw string, null if absent, and two or
                // more parameters fail in Invoke.
                object argument = parameters.Length == 1 && parameters[0].ParameterType == typeof(int) ? int.Parse(strArgument) : strArgument;
                method.Invoke(behaviour, parameters.Length == 0 ? null : new[] { argument });
                return true;
            }
        }
        return false;
    }

    static void PrintState(AlrerixOfficeManager office)
    {
        AlrerixTextEditingManager editor = office.textEditManager;
        AlrerixSpisTresciManager spis = editor.spisTresciManager;
        AlrerixWatchBrowser browser = office.watchBrowser;
        TMP_InputField main = editor.mainTextInputField;
        Color textColor = main.textComponent.color;
        Console.WriteLine("main: " + main.text);
        Console.WriteLine("preview: " + editor.previewTextInputField.text);
        Console.WriteLine("render: " + editor.renderTextInputField.text);
        Console.WriteLine("main selection: anchor " + main.selectionStringAnchorPosition + ", focus " + main.selectionStringFocusPosition);
        Console.WriteLine("background: " + editor.backgroundColorImage.sprite.name + ", main text colour: " + textColor.r + " " + textColor.g + " " + textColor.b + ", font size: " + main.textComponent.fontSize);
        Console.WriteLine("add dialog: " + (spis.spisAddDialog.active ? "open" : "closed"));
        foreach (SpisScrollItem row in spis.scrollListParentContent.transform.GetComponentsInChildren<SpisScrollItem>())
        {
            Console.WriteLine("  spis row: " + row.iSpisItemNr + " " + row.textSpisItemName.text + " " + row.strSpisItemKey);
        }
        Console.WriteLine("explore-watch icon: " + (browser.exploreWatchIconButton.active ? "shown" : "hidden") + ", watch list: " + (browser.watchFilesScrollView.active ? "shown" : "hidden"));
        foreach (FileInfoScrollItem row in browser.GetCurrentFiles())
        {
            Console.WriteLine("  file row: " + row.textFileName.text + " " + row.textCreationDate.text + " " + row.textSize.text);
        }
        Console.WriteLine();
    }
}
