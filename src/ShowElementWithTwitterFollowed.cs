/*
 * Sets its game object's active state once, in Awake, from SocialAgent's Twitter follow status.
 */
using UnityEngine;
using PluginAgents;
 
public class ShowElementWithTwitterFollowed : MonoBehaviour {
 
    public bool stateWithTwitterFollowed;
 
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
 
    void OnTwitterFollowed()
    {
    }

    void SetState(){
        // When IsTwitterBribeEnabled holds and no follow is recorded, the object gets the inverse
        // of stateWithTwitterFollowed; otherwise it gets the flag unchanged.
        if( SocialAgent.IsTwitterBribeEnabled() && !SocialAgent.IsTwitterFollowed() )
            gameObject.SetActive( !stateWithTwitterFollowed );
        else
            gameObject.SetActive( stateWithTwitterFollowed );
    }
}
