// Stand-in for InControl's manager settings as the game's InputManagerSettings keeps them: the custom device
// profiles to add at start-up.
using System;

[Serializable]
public class InControlSettings
{
    public CustomInControlProfile[] customInControlProfiles = new CustomInControlProfile[0];
}
