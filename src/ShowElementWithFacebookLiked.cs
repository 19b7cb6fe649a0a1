/*
 * Sets its game object's active state from SocialAgent's Facebook status, first in Awake and again
 * whenever OnFacebookLiked runs.
 */
using UnityEngine;
using PluginAgents;
 
public class ShowElementWithFacebookLiked : MonoBehaviour {
 
    public bool stateWithFacebookLiked;
 
    private void Awake()
    {
        SetState();
    }    
 
    private void OnEnable()
    {
    }
 
    private void OnDestroy()
    {
    }
 
    void OnFacebookLiked()
    {
        SetState();
    }

    void SetState(){
        // When IsFacebookBribeEnabled holds and no like is recorded, the object gets the inverse
        // of stateWithFacebookLiked; otherwise it gets the flag as set.
        if( SocialAgent.IsFacebookBribeEnabled() && !SocialAgent.IsFacebookLiked() )
            gameObject.SetActive( !stateWithFacebookLiked );
        else
            gameObject.SetActive( stateWithFacebookLiked );
    }
}
