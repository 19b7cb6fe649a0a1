/*
 * Fades the vertex colors of this object's shared mesh between a default color and per-menu dim
 * colors as menus open and close. Awake builds the color arrays and applies the default, Start
 * subscribes to MenuManager's events and OnDestroy removes them. Each handler matches the window
 * name against the menus list, stops any running fade and starts LerpAlpha from the mesh's current
 * colors. The renderer is switched off whenever a fade ends with the first vertex at zero alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BelsarioDimmer : MonoBehaviour
{
    private Mesh mesh;
    /// <summary>
    /// LerpAlpha reads this and each DimColors array up to mesh.colors.Length, so the mesh must
    /// have at most four vertices.
    /// </summary>
    private Color[] colorsDefault = new Color[4];

    public Color defaultColor = new Color();
    public List<DimHelperClass> menus;
    public float animationTime;

    private void Awake()
    {
        foreach (var i in menus)
        {
            i.Init();
        }
        for (int i = 0; i < colorsDefault.Length; i++)
        {
            colorsDefault[i] = defaultColor;
        }

        mesh = GetComponent<MeshFilter>().sharedMesh;
        mesh.colors = colorsDefault;

        if (mesh.colors[0].a == 0)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }

    private void Start()
    {
        MenuManager.Instance.MenuOpen += HandleMenuOpen;
        MenuManager.Instance.MenuClose += HandleMenuClose;
    }

    private void OnDestroy()
    {
        MenuManager.Instance.MenuOpen -= HandleMenuOpen;
        MenuManager.Instance.MenuClose -= HandleMenuClose;
    }

    private void HandleMenuOpen(MenuWindow obj)
    {
        var dim = menus.Find(item => item.menuName == obj.name);
        if (dim != null)
        {
            // Stops an earlier fade so it cannot keep overwriting the colors this one sets.
            StopAllCoroutines();
            StartCoroutine(LerpAlpha(mesh.colors, dim.DimColors));
        }
    }

    private void HandleMenuClose(MenuWindow obj)
    {
        var dim = menus.Find(item => item.menuName == obj.name);
        if (dim != null && dim.goToDefaultOnMenuClose)
        {
            StopAllCoroutines();
            StartCoroutine(LerpAlpha(mesh.colors, colorsDefault));
        }
    }

    [Serializable]
    public class DimHelperClass
    {
        public string menuName;
        public Color dimColor;
        public bool goToDefaultOnMenuClose;

        private Color[] _dimColors = new Color[4];
        public Color[] DimColors { get { return _dimColors; } }

        public void Init()
        {
            for (int i = 0; i < 4; i++)
            {
                _dimColors[i] = dimColor;
            }
        }
    }

    private IEnumerator LerpAlpha(Color[] colorsFrom, Color[] colorsTo)
    {
        GetComponent<Renderer>().enabled = true;

        // Real time keeps the fade running even when Time.timeScale is zero.
        var startTime = Time.realtimeSinceStartup;
        var delay = 0.0f;
        var time = 0.0f;
        var param = colorsFrom.Clone() as Color[];

        do
        {
            for (int i = 0; i < mesh.colors.Length; i++)
            {
                // With animationTime 0.5 and 0.25 s elapsed, each color sits halfway between its
                // start and target.
                param[i] = Color.Lerp(colorsFrom[i], colorsTo[i], time / animationTime);
            }

            mesh.colors = param;
            delay = Time.realtimeSinceStartup - startTime;
            time = delay;
            yield return 0;
        } while (time < animationTime);

        mesh.colors = colorsTo;

        if (colorsTo[0].a == 0)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }
}
