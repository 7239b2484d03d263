/*
 * Plays movies on Android through a Java bridge object and raises OnMovieDidFinished when playback
 * ends. Instance creates the single component on demand. PlayMovie runs Init when needed, copies
 * the movie into the temporary cache (extracting it from the APK for "jar:" paths) and hands that
 * path to the bridge. Touches or the Escape key stop playback, and pause changes are passed on to
 * the bridge.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

public class SellariaMoviePlayer : MonoBehaviour
{
	private static SellariaMoviePlayer sInstance = null ;
    /// <summary>
    /// The event starts with an empty handler, so raising it never hits null.
    /// </summary>
    public event System.Action OnMovieDidFinished = delegate { } ;

    public static SellariaMoviePlayer Instance
    {
        get
        {
            if (sInstance == null)
            {
                GameObject go = new GameObject(typeof(SellariaMoviePlayer).ToString());
                sInstance = go.AddComponent<SellariaMoviePlayer>();
            }
            
            return sInstance;
        }
    }
    
    public static bool IsValid { get { return sInstance != null; } }
    
    bool videoIsPlaying = false;
    bool initialised = false;
    static AndroidJavaObject bridge;

    void Update()
    {
        if( bridge != null )
        {    
            if(Input.GetKeyUp(KeyCode.Escape) || Input.touchCount > 0)
            {
                if (initialised)
                    bridge.Call("StopMovie");
            }
        }
    }

    public void Init(float desiredVolume)
    {
        initialised = true;
        bridge = new AndroidJavaClass("com.sellaria.SellariaMoviePlayerAndroid.MoviePlayerForUnity").GetStatic<AndroidJavaObject>("instance");
        // The type name passed here is also the name Instance gives to the GameObject it creates.
        bridge.Call("Init", this.GetType().ToString(), true, true, false, false, desiredVolume);
    }

    public void PlayMovie(string path, float desiredVolume)
    {
        // OnSellariaMoviePlayBackDidFinished clears initialised, so every new playback runs Init
        // again.
        if (!initialised) Init(desiredVolume);
        
        // A call made while a movie is playing is ignored.
        if (!videoIsPlaying)
        {
            if (path.StartsWith("jar:"))
            {
                path = path.Replace("jar:", string.Empty);
                // Example: "jar:Movies/intro.mp4" is extracted to "<cache>/Movies/intro.mp4". If
                // extraction fails, the empty prefix leaves just "Movies/intro.mp4".
                path = UnZipJarFile(path) + path;
            }
            else
            {
                path = MoveToTempDir(path);
                if (string.IsNullOrEmpty(path))
                {
                    // A source file that does not exist ends playback at once, so listeners still
                    // receive OnMovieDidFinished.
                    OnSellariaMoviePlayBackDidFinished( string.Empty );
                    return;
                }
            }
            
            bridge.Call("PlayMovie", path);
            videoIsPlaying = true;
        }
        else
        {}
    }

    void OnSellariaMoviePlayBackDidFinished(string empty)
    {
        videoIsPlaying = false;
        initialised = false;
        
        OnMovieDidFinished();
    }

    /// <summary>
    /// A copy already in the cache under the same file name is reused without being compared to the
    /// source.
    /// </summary>
    string MoveToTempDir(string path)
    {
        string tempDir = Application.temporaryCachePath + "/";
        
        string fileName = path;
        if (fileName.IndexOf('/') >= 0)
        {
            fileName = fileName.Substring(fileName.LastIndexOf('/') + 1);
        }
        
        if (!File.Exists(path))
        {
            return string.Empty;
        }
        else if (!File.Exists(tempDir + fileName))
        {
            File.Copy( path, tempDir + fileName );
        }
        
        return tempDir + fileName;
    }

    string UnZipJarFile( string path )
    {
        string tempDir = Application.temporaryCachePath + "/";

        List<string> paths = new List<string>();
        paths.Add( path );
        
        foreach( string assetPath in paths )
        {
            if (!File.Exists( tempDir + assetPath ))
            {
                // Blocks in a busy loop until the read from the APK assets finishes. If it reports
                // an error, the method returns an empty prefix.
                WWW www = new WWW( "jar:file://" + Application.dataPath + "!/assets/" + assetPath );
                while( !www.isDone );
                
                if (!string.IsNullOrEmpty(www.error))
                {
                    tempDir = string.Empty;
                    break;
                }
                
                Directory.CreateDirectory( Path.GetDirectoryName( tempDir + assetPath ) );
                File.WriteAllBytes( tempDir + assetPath, www.bytes );
            }
        }
        
        return tempDir;
    }
    
    /// <summary>
    /// Passes the pause state to the bridge's PauseMovie whenever a bridge exists.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(bridge != null)
            bridge.Call("PauseMovie", pause);
    }
}
