/*
 * Runs when the component starts and goes through ExperimentsTable in order. For each entry it
 * calls SetVariantEnable with variant 0 and the scene type, then SaveVariant with the same type.
 * HandlePluginManagerIsReady runs the parameterless overload, which performs the same steps.
 */
using UnityEngine;

public class VariantsManager : MonoBehaviour
{
    public Variants[] ExperimentsTable;
    
    public SceneType type;
    
    private int[] variants;

    public bool isFirstTime = true;

    void Start()
    {
        GetVariants(0);
    }

    private void HandlePluginManagerIsReady()
    {
        GetVariants();
    }

    /// <summary>
    /// An empty table skips the loop entirely. Each entry is handled in index order.
    /// </summary>
    private void GetVariants(int defaultVariant)
    {
        if (ExperimentsTable.Length > 0)
        {
            for (int i = 0; i < ExperimentsTable.Length; i++)
            {
                if (ExperimentsTable != null)
                {
                    // Both branches make identical calls, so the result is the same whether or not
                    // variants is set.
                    if (variants != null)
                    {
                        // Enabling comes before saving for each entry, so SaveVariant runs after
                        // variant 0 has been set for this type.
                        ExperimentsTable[i].SetVariantEnable(0, type);
                        ExperimentsTable[i].SaveVariant(type);
                    }
                    else
                    {
                        ExperimentsTable[i].SetVariantEnable(0, type);
                        ExperimentsTable[i].SaveVariant(type);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeats the same per-entry steps as the overload above: variant 0, then save, for each
    /// entry.
    /// </summary>
    private void GetVariants()
    {
        if (ExperimentsTable.Length > 0)
        {
            for (int i = 0; i < ExperimentsTable.Length; i++)
            {
                if (ExperimentsTable != null)
                {
                    if (variants != null)
                    {
                        ExperimentsTable[i].SetVariantEnable(0, type);
                        ExperimentsTable[i].SaveVariant(type);
                    }
                    else
                    {
                        ExperimentsTable[i].SetVariantEnable(0, type);
                        ExperimentsTable[i].SaveVariant(type);
                    }
                }
            }
        }
    }
}
