/*
 * A project-level Debug class that stands in for UnityEngine.Debug in code that uses the short
 * name. The static Log, LogWarning and LogError calls go through the singleton instance. That
 * instance prefixes each message with the UTC time and the caller's module and method name, read
 * from the stack trace, and then hands it to Unity's logger. The remaining static members pass
 * straight through to UnityEngine.Debug.
 */
using UnityEngine;
using System;

public class Debug : Singleton<Debug> 
{
    /// <summary>
    /// Separators for the non-'&lt;' frame format: "(" cuts off the argument list, and ":" splits
    /// module from method.
    /// </summary>
    private static string[] STACK_PARSE_HELPER1 = new string[] { ":" };
    private static string[] STACK_PARSE_HELPER2 = new string[] { "("  };

    private bool showTimeStamp    = true;
    private bool showModuleName   = true;
    private bool showFunctionName = true;

    protected Debug () {}

    public bool isTimeStampShown {
    
        get { return showTimeStamp; }
        set { showTimeStamp = value; }
    }

    public bool isModuleNameShown {
        get { return showModuleName; }
        set { showModuleName = value; }
    }

    public bool isFunctionNameShown {
        get { return showFunctionName; }
        set { showFunctionName = value; }
    }

    /// <summary>
    /// Builds the text "time [module:method] message". With all three flags on, it looks like
    /// "12:04:05 [Mod:Meth] hello". Each flag drops only its own part. The brackets stay whenever
    /// either the module or the function flag is on.
    /// </summary>
    private string prepareMessage (object obj) {

        string resultString = string.Empty;

        
        if (showTimeStamp) {

            resultString += DateTime.UtcNow.ToString ("HH:mm:ss ");
        }

        if (showFunctionName || showModuleName) {

            String stackTrace     = StackTraceUtility.ExtractStackTrace ();
            String[] stackStrings = stackTrace.Split (new string[] {"\r\n", "\n"},
                                                    StringSplitOptions.None);

            string methodName     = string.Empty;
            string moduleName     = string.Empty;

            // Index 3 assumes the call chain is the static wrapper, then the print method, then
            // this method, so frame 3 is the code that called Log. Calling printToConsole directly
            // reads one frame too far up.
            if (stackStrings[3][0] == '<') {

                // Subtracting 1 makes the substring from index 1 leave out the '<'. If '>' is
                // missing or follows '<' directly, the length is at most 0 and the name stays
                // empty.
                int methodLen = stackStrings[3].IndexOf (">") - 1;
                if (methodLen > 0) {

                    methodName = stackStrings[3].Substring (1, methodLen);
                }

                // LastIndexOf gives -1 when there is no backslash, so moduleStart becomes 0 and
                // the module name stays empty.
                int moduleStart = stackStrings[3].LastIndexOf ("\\") + 1;
                int moduleEnd   = stackStrings[3].LastIndexOf (".");
                if (moduleStart > 0 && moduleEnd > 0) {

                    moduleName = stackStrings[3].Substring (moduleStart, moduleEnd - moduleStart);
                }
            }
            else {

                // Frames in the "Class:Method (args)" form: the text before "(" is split on ":",
                // which gives the module at index 0 and the method at index 1.
                String[] stackStrings2 = stackStrings[3].Split (STACK_PARSE_HELPER2,
                                                            StringSplitOptions.None);
                String[] stackStrings1 = stackStrings2[0].Split (STACK_PARSE_HELPER1,
                                                                StringSplitOptions.None);
                moduleName = stackStrings1[0];
                methodName = stackStrings1[1];
            }

            resultString += '[';
            if (showModuleName) {

                resultString += moduleName;
            }
            if (showFunctionName) {

                resultString += (':' + methodName);
            }
            resultString += ']';
        }

        // String concatenation turns a null obj into empty text, so a null message still logs its
        // prefix.
        resultString += " " + obj;
        

        
        return resultString;
    }

    public void printToConsole (object obj) {

        string resultString = prepareMessage(obj);
        UnityEngine.Debug.Log(resultString);
    }

    public void printWarningToConsole (object obj) {

        string resultString = prepareMessage(obj);
        UnityEngine.Debug.LogWarning(resultString);
    }

    public void printErrorToConsole (object obj) {

        string resultString = prepareMessage(obj);
        UnityEngine.Debug.LogError(resultString);
    }

    /// <summary>
    /// Each static call looks up the singleton Instance, so the three display flags set on that one
    /// instance apply to every log line.
    /// </summary>
    public static void Log (object obj) {

        Instance.printToConsole (obj);
    }

    public static void LogError (object obj) {

        Instance.printErrorToConsole (obj);
    }

    public static void LogWarning (object obj) {

        Instance.printWarningToConsole (obj);
    }

    public static void LogException (Exception exception) {

        UnityEngine.Debug.LogException(exception);
    }

	public static bool developerConsoleVisible {

		get { return UnityEngine.Debug.developerConsoleVisible; }
		set { UnityEngine.Debug.developerConsoleVisible = value; }
	}

	public static bool isDebugBuild {

		get { return UnityEngine.Debug.isDebugBuild; }
	}

	public static void DrawLine (Vector3 start, Vector3 end, Nullable<Color> color, float duration, bool depthTest) {

		// A null color falls back to white before the call is forwarded.
		Color drawColor = (color == null) ? Color.white : (Color)color;
		UnityEngine.Debug.DrawLine(start, end, drawColor, duration, depthTest);
	}

	public static void DrawRay (Vector3 start, Vector3 dir, Nullable<Color> color, float duration, bool depthTest) {

		Color drawColor = (color == null) ? Color.white : (Color)color;
		UnityEngine.Debug.DrawRay(start, dir, drawColor, duration, depthTest);
	}

	public static void Break () {

		UnityEngine.Debug.Break();
	}

	public static void DebugBreak () {

		UnityEngine.Debug.DebugBreak();
	}

    public static void ClearDeveloperConsole () {

        UnityEngine.Debug.ClearDeveloperConsole();
    }
}
