/*
 * Title menu: it shows one screen at a time under a holder and loads a message of the day from the
 * web. It also offers buttons that open links and share through Android. The start screen is shown
 * first, and the message request runs as a coroutine alongside it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class IntroMenuMan : MonoBehaviour
    {
    public GameObject bg;
    public Text title;

    public GameObject screenHolder;
    public GameObject startScreen;
    public GameObject supportScreen;

    public Text motd;

    /// <summary>
    /// Subject and body of the shared message.
    /// </summary>
    string subject = "Secret of the Cores";
    string body = "Check out this game! https://play.google.com/store/apps/details?id=com.examplestudio.Blasteroids";

    // Use this for initialization
    void Start()
        {
        SwitchScreen( startScreen );
        StartCoroutine( motdCrout() );
        }

    IEnumerator motdCrout()
        {
        WWW motdAdress = new WWW( "http://studio.example/productions/games/secret-of-the-cores/motd.txt" );
        // Yielding the WWW object waits until the download finishes.
        yield return motdAdress;

        // Any error is logged and a fixed thank-you line is shown instead.
        if ( motdAdress.error != null )
            {
            Debug.Log( motdAdress.error );
            motd.text = "Thanks for playing!";
            }
        else
            {
            motd.text = motdAdress.text;
            }
        }

    public void HideChilderen()
        {
        int c = screenHolder.transform.childCount;
        // Hides every screen under the holder, so only the one activated next is visible.
        for ( int i = 0; i < c; i++ )
            {    screenHolder.transform.GetChild( i ).gameObject.SetActive( false );    }
        }
    public void SwitchScreen( bool switchStart )
        {
        // true picks the start screen, false the support screen.
        SwitchScreen( switchStart ? startScreen : supportScreen );
        }

    public void SwitchScreen( GameObject screen )
        {
        HideChilderen();
        screen.SetActive( true );
        title.text = screen.name;
        }

    public void MenuState( bool state )
        {
        // Shows or hides the whole menu object.
        gameObject.SetActive( state );
        }

    public void btnOpenPage( string url )
        {
        Application.OpenURL( url );
        }

    public void btnShare()
        {
        // Builds a plain-text ACTION_SEND intent with the subject and body as extras, wraps it in
        // a chooser titled "Share Via" and starts it from Unity's current Android activity.
        AndroidJavaClass intentClass = new AndroidJavaClass( "android.content.Intent" );
        AndroidJavaObject intentObject = new AndroidJavaObject( "android.content.Intent" );
        intentObject.Call<AndroidJavaObject>( "setAction", intentClass.GetStatic<string>( "ACTION_SEND" ) );
        intentObject.Call<AndroidJavaObject>( "setType", "text/plain" );
        intentObject.Call<AndroidJavaObject>( "putExtra", intentClass.GetStatic<string>( "EXTRA_SUBJECT" ), subject );
        intentObject.Call<AndroidJavaObject>( "putExtra", intentClass.GetStatic<string>( "EXTRA_TEXT" ), body );
        AndroidJavaClass unity = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>( "currentActivity" );
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>( "createChooser", intentObject, "Share Via" );
        currentActivity.Call( "startActivity", chooser );
        }
    }
