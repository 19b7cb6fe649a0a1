/*
 * A trigger zone that a vehicle visits once; visiting fades its visual out and reports a signed
 * time bonus to PointsOfInterestManager, which counts the visited points. The visual is sized from
 * the BoxCollider, whose center and size are saved to and restored from elementParameters along
 * with the bonus.
 */
using System.Collections;

using ParkingGame;
using ParkingGame.Levels;
using ParkingGame.Gameplay;

using UnityEngine;



public class PointOfInterest : LevelElement
{
	public float timeBonus = 30;

	bool isVisited;
	public bool IsVisited
	{
		get { return isVisited; }
		set
		{
			// Only a real change notifies the manager. Visiting reports +timeBonus and unvisiting
			// reports -timeBonus, so with 30 a visit followed by a replayed unvisit nets zero
			// time.
			if (isVisited != value)
			{
				isVisited = value;
				SetVisuals();

				if (PointsOfInterestManager.Instance != null)
				{
					PointsOfInterestManager.Instance.PointVisited(this, timeBonus * (value ? 1 : -1));
				}
			}
		}
	}


	new BoxCollider collider;
	public GameObject visualGameObject;
	public Renderer visualRenderer;
	public Color visualsColor;
	public string materialColorPropertyName;
	public float colorChangeSpeed;
	public float visualToCollidrScaleFactor;

	IEnumerator activeCourtine;


	#region Unity CallBacks

	protected override void Awake()
	{
		base.Awake();

		collider = GetComponent<BoxCollider>();
		// Sizes the visual from the collider, e.g. size (2,1,4) with factor 0.5 gives a scale of
		// (1,0.5,2).
		visualGameObject.transform.localScale = collider.size * visualToCollidrScaleFactor;

		visualRenderer.material.SetColor(materialColorPropertyName, visualsColor);

		isVisited = false;
		SetVisuals();

		if (PointsOfInterestManager.Instance != null)
		{
			PointsOfInterestManager.Instance.RegisterPoint(this);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (PointsOfInterestManager.Instance != null)
		{
			PointsOfInterestManager.Instance.DeregisterPoint(this);
		}
	}


	protected override void ElementParametersSaving()
	{
		base.ElementParametersSaving();

		if (elementParameters == null)
		{
			elementParameters = new System.Collections.Generic.Dictionary<object, object>();
		}

		if (collider == null)
		{
			collider = GetComponent<BoxCollider>();
		}

		// Vectors are stored as three-element float arrays, which ElementParametersLoaded casts
		// back, so the keys and types must match on both sides.
		elementParameters["boxCenter"] = new float[] { collider.center.x, collider.center.y, collider.center.z };
		elementParameters["boxSize"] = new float[] { collider.size.x, collider.size.y, collider.size.z };

		elementParameters["timeBonus"] = timeBonus;
	}

	protected override void ElementParametersLoaded()
	{
		base.ElementParametersLoaded();

		if (elementParameters != null)
		{
			if (collider == null)
			{
				collider = GetComponent<BoxCollider>();
			}

			Vector3 tmpVec;
			float[] tmp;

			tmp = (float[])elementParameters["boxCenter"];
			tmpVec = new Vector3(tmp[0], tmp[1], tmp[2]);
			collider.center = tmpVec;
			tmp = (float[])elementParameters["boxSize"];
			tmpVec = new Vector3(tmp[0], tmp[1], tmp[2]);
			collider.size = tmpVec;

			timeBonus = (float)elementParameters["timeBonus"];
		}
	}

	#endregion


	public override void ResetObjectState()
	{
		// Sets the field directly, so the manager is not notified and no time bonus is added or
		// taken back.
		isVisited = false;
		SetVisuals();
	}

	void OnTriggerEnter(Collider other)
	{
		// Only objects on the Vehicle layer count, and only the first entry while the point is
		// unvisited.
		if (other.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
		{
			if (!isVisited)
			{
				IsVisited = true;
			}
		}
	}

	void SetVisuals()
	{
		// Visited points fade to fully transparent, and unvisited ones return to the configured
		// alpha.
		float targetAlpha = (IsVisited ? 0.0f : visualsColor.a);

		// Stops a running fade so two coroutines don't fight over the same color.
		if (activeCourtine != null)
		{
			StopCoroutine(activeCourtine);
		}
		activeCourtine = AnimateMaterialAplha(targetAlpha);
		StartCoroutine(activeCourtine);
	}

	private IEnumerator AnimateMaterialAplha(float alpha)
	{
		Color colorTmp = visualRenderer.material.GetColor(materialColorPropertyName);
		float increment = Mathf.Sign(alpha - colorTmp.a);

		// Steps alpha toward the target at colorChangeSpeed per unscaled second, clamped so it
		// lands exactly on the target. For example, going from 0.5 to 0 at speed 2 with 0.1 s
		// frames gives 0.3, then 0.1, then 0.
		while(!Mathf.Approximately(colorTmp.a, alpha))
		{
			colorTmp.a += Time.unscaledDeltaTime * colorChangeSpeed * increment;
			if (increment > 0.0f)
			{
				colorTmp.a = Mathf.Clamp(colorTmp.a, 0.0f, alpha);
			}
			else
			{
				colorTmp.a = Mathf.Clamp(colorTmp.a, alpha, 1.0f);
			}

			visualRenderer.material.SetColor(materialColorPropertyName, colorTmp);
			yield return new WaitForEndOfFrame();
		}

		activeCourtine = null;

	}

}
