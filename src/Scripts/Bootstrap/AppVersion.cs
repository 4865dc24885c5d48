/*
 * Holds and reads the app's version: Application.version for the name, the Android package
 * versionCode for the build number, and a parser that splits strings like "1.4.2 (87)" into
 * numeric fields.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public struct AppVersion
{
    public int Major;
    public int Minor;
    public int Revision;
    public int Build;
    public string RawString;

    public override string ToString()
    {
        // Formats as e.g. "1.4.2 (87)"; Build is shown even when it is 0.
        return $"{Major}.{Minor}.{Revision} ({Build})";
    }
}
public static class AppVersionHelper
{
    /// <summary>
    /// -1 marks "not yet queried", so the Java calls run once and later calls return the cached
    /// code.
    /// </summary>
    private static int _versionCode = -1;

    private static readonly Regex _regex = new Regex(@"(\d+)[.](\d+)[.](\d+).*?(?:[(](\d+)[)])?$");

    public static string GetAppVersion()
    {
        return Application.version;
    }

    public static int GetVersionCode()
    {
        if ( _versionCode == -1 )
        {
        
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            var packageName = currentActivity.Call<string>("getPackageName");
            var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);

            _versionCode = packageInfo.Get<int>("versionCode");
        }

        return _versionCode;
    }
    
    public static string GetFullAppVersion()
    {
        var result = GetAppVersion();

        result += " (" + GetVersionCode() + ")";

        return result;
    }

    public static AppVersion ParseVersionString(string versionString)
    {
        var appVersion = new AppVersion() { RawString = versionString };
        
        if ( string.IsNullOrEmpty(versionString) )
        {
            return appVersion;
        }
        
        var match = _regex.Match(versionString);
        var groups = match.Groups;
        // Group 0 is the whole match and is skipped; a group that did not match has an empty
        // value, so int.Parse throws and the catch leaves that field at 0.
        for ( int i = 0; i < groups.Count; ++i )
        {
            string groupValue = groups[i].Value;
            if ( i == 1 )
            {
                try { appVersion.Major = int.Parse(groupValue); } catch {}
            }
            else if ( i == 2 )
            {
                try { appVersion.Minor = int.Parse(groupValue); } catch {}
            }
            else if ( i == 3 )
            {
                try { appVersion.Revision = int.Parse(groupValue); } catch {}
            }
            else if ( i == 4 )
            {
                try { appVersion.Build = int.Parse(groupValue); } catch {}
            }
        }
        
        return appVersion;
    }

}
