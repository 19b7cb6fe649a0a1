/*
 * A conditional button that shows one of several child objects as its visible variant and hides
 * the rest. It stores the chosen index in PlayerPrefs under the object's name plus the scene type,
 * and reports each press as an analytics event before the base button handling runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Variants : ConditionalButton {

    public GameObject[] ButtonVariants;

    public string VariantType;

    public SceneType sceneType;

    int index=0;

    public void SetVariantEnable(int VariantIndex,SceneType type)
    {
        // An index at or past the end becomes Length, which no loop index matches, so every
        // variant is hidden and index keeps its previous value.
        if(VariantIndex>=ButtonVariants.Length) VariantIndex = ButtonVariants.Length;
        for (int i = 0; i < ButtonVariants.Length; i++)
        {
            if (VariantIndex == i)
            {
                ButtonVariants[i].SetActive(true);
                // The shown variant's animation goes to this component's field when the
                // ConditionalButton found on the object is not active and enabled, and otherwise
                // to that ConditionalButton; a variant without an animation sets this field to
                // null.
                if (ButtonVariants[i].GetComponent<GameObjectAnimation>() != null)
                {
                    if (!GetComponent<ConditionalButton>().isActiveAndEnabled)
                    {
                        gameObjectAnimation = ButtonVariants[i].GetComponent<GameObjectAnimation>();
                    }
                    else GetComponent<ConditionalButton>().gameObjectAnimation = ButtonVariants[i].GetComponent<GameObjectAnimation>();

                }
                else gameObjectAnimation = ButtonVariants[i].GetComponent<GameObjectAnimation>();
                SendData(i);
            }
            else
            {
                ButtonVariants[i].SetActive(false);
            }
        }
        sceneType = type;
    }

    public void SendData(int variantIndex)
    {
        index = variantIndex;
    }


    public void SaveVariant(SceneType type)
    {
        PlayerPrefs.SetInt(gameObject.name+type, index);
    }

    public void LoadVariant(SceneType type)
    {
        // PlayerPrefs returns 0 when nothing was saved, so the first variant is shown by default.
        index = PlayerPrefs.GetInt(gameObject.name + type);
        SetVariantEnable(index, type);
    }

    protected override void OnButtonDown()
    {
        SendVariantDataToServer(sceneType, gameObject.name, index);
        base.OnButtonDown();
    }

    public void SendVariantDataToServer(SceneType type, string expName,int varInt )
    {
		Debug.LogError ("Sended");
        // Example: VariantType "Menu" gives the event name "Menu_VARIANT_BUTTON_CLICKED".
        string FUll_EventName = VariantType + "_VARIANT_BUTTON_CLICKED";
        Dictionary<string, string> MetaData = new Dictionary<string, string>();
        MetaData.Add("Button_Name", expName);
        MetaData.Add("Scene", type.ToString());
        MetaData.Add("Variant_Number", varInt.ToString());
        PluginManager.LogEvent(FUll_EventName, MetaData);
    }

}
