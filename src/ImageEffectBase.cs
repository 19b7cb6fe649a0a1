using UnityEngine;

// Attach this script as a parent to any of our scripts.
// This script will check if an image effect is supported when the game starts
// It will also create a private material that all the inherited classes will use

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
    // Shader that uses the script.
    // We will pass this Shader to the Material constructor for use in graphical calculations
    public Shader shader;

    // local variable for storing our shader.
	// We use this variable to create a new material based off the Shader.
	private Material m_Material;

	// Called when the game begins, this function will begin the check for supported features.
	// If the features needed are not supported the scrip will auto-disable
	protected virtual void Start()
	{
		// Exit early if our image effects are disabled in the graphics card
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}

		// Grab our shader if it exists, after that if no shader is found or our shader is unsupported the script will auto-disable
		if (!shader || !shader.isSupported)
		{
			// A disabled component gets no OnRenderImage calls, so subclasses never blit with a
			// missing or unsupported shader.
			enabled = false;
		}
	}

    // This will handle the material we will use with each script.
	// This property will create the new material if one doesn't exist.
	protected Material material
	{
		get
		{
			// The material is created on the first render. HideAndDontSave keeps it out of the
			// hierarchy and scene saving, so OnDisable must destroy it.
			if (m_Material == null)
			{
				// Create a new material based on the Shader we gave the material
				m_Material = new Material(shader);

				// Set what aspects of the material scene file is saved to, none of them are due to the class being private
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}

			return m_Material;
		}
	}

	// Used when the material is disabled with the Disable function in the inherited classes
	// This function will destroy the current material immediately
	protected virtual void OnDisable()
	{
		if (m_Material)
		{
			// DestroyImmediate also works in edit mode, where Destroy cannot be used. The next
			// render after re-enabling builds a fresh material.
			DestroyImmediate(m_Material);
		}
	}
}
