/*
 * Draws and animates a light beam stretched between two CrystalBall objects, and gauges each frame
 * how close obstacles come to it. Update runs a fixed sequence: aim and stretch the beam between
 * the crystals, sphere-cast along it to find the nearest obstacle, turn that distance into a
 * danger value, a thickness and a color, move the balls that show the power direction, rescale the
 * meshes, keep a row of Light objects spaced along the beam, and move a sound emitter. The danger
 * value from the cast feeds the later steps of the same frame. AssignCrystals must run before the
 * first Update, because every step reads both crystals.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeamConnector : MonoBehaviour
{
	/// <summary>
	/// Holds every enabled beam: OnEnable adds to it and OnDisable removes from it. Its count minus
	/// one becomes the "Harmonic" sound parameter.
	/// </summary>
	public static HashSet<BeamConnector> AllBeams = new HashSet<BeamConnector>();

	/// <summary>
	/// The local z scale of Scaler is the beam length. Its x and y carry the animated thickness.
	/// </summary>
	public Transform Scaler;
	public Renderer Renderer;
	[HideInInspector]
	public Transform Transform;
	[HideInInspector]
	public CrystalBall AnchorCrystal;
	[HideInInspector]
	public CrystalBall TargetCrystal;

	public GameObject SoundEmitter;
	private FmodSetParameter _fmodSetParameter;
	private LightBeamVibration _lightBeamVibration;
	[ReadOnly]
	public float DangerAmount;

	public GameObject LightParticlePrefab;
	public GameObject EdgeHitParticlesPrefab;

	public Transform LightBall1;
	public Transform LightBall2;
	public Transform RoundedEndAnchor;
	public Transform RoundedEndTarget;

	private Transform _edgeHitParticleTransform;
	private ParticleSystem _edgeHitParticleSystem;
	private ParticleSystem.EmissionModule _edgeHitEmission;

	/// <summary>
	/// The x value is used as the ball's x scale as it stands. The y and z values multiply the
	/// animated thickness.
	/// </summary>
	public Vector3 BallScaleFactors = new Vector3(0.4f, 5f, 3f);
	public float BallSpeed = 5f;
	/// <summary>
	/// Radius of the widest sphere cast, and the distance at which danger starts to rise above 0.
	/// </summary>
	public float WarningDistance = 0.75f;
	/// <summary>
	/// Spacing of the Light objects. For example, a Length of 3.2 with spacing 1 gives ceil(3.2) =
	/// 4 lights.
	/// </summary>
	public float LightObjectDistance = 1f;
	public float LightObjectRangeMinimum = 1.5f;
	public float LightObjectRangeMaximum = 2.27f;
	public float LightGradientMinimum = 0.4f;
	public float LightGradientMaximum = 0.7f;
	[ColorUsage(false, true)]
	public Color BeamColor = Color.white;
	[ColorUsage(false, true)]
	public Color BeamDangerColor = Color.red;

	public Color LightColor = Color.white;
	public Color LightDangerColor = Color.red;

	/// <summary>
	/// Radius per powering crystal. LightBeamRadius multiplies it by the anchor's PoweredBy count.
	/// </summary>
	private float _baseLightBeamRadius = 0.15f;

	public LayerMask LayersBeamCanHit;
	private Renderer[] _renderers = new Renderer[3];

	public bool UseGustavsColliderFix;

	/// <summary>
	/// ShadowShrink objects touched by this frame's casts. While set, IgnoreRaycasts lets later
	/// casts pass through them.
	/// </summary>
	private HashSet<ShadowShrink> _hitShrinkables = new HashSet<ShadowShrink>();

	/// <summary>
	/// Set once by DisableTubeLightForDexLevels, so later calls return early.
	/// </summary>
	public bool TubeLightHasBeenDisabledForDexLevel { get; private set; }

	public Vector3 AnchorPosition
	{
		get { return Transform.position; }
		set { Transform.position = value; }
	}
	public Vector3 TargetPosition
	{
		get { return TargetCrystal.Position; }
	}
	public float LightBeamRadius
	{
		// With the 0.15 default and two powering crystals, this gives 0.3.
		get { return _baseLightBeamRadius * AnchorCrystal.PoweredBy.Count; }
		// The setter writes the per-power base. Setting 0.2 with two powering crystals reads back
		// as 0.4.
		set { _baseLightBeamRadius = value; }
	}
	public float MaximumThickness
	{
		get { return LightBeamRadius * 2f; }
	}
	public float Length
	{
		// Written by RegulateLength. It is zero right after OnEnable, until the first Update.
		get { return Scaler.localScale.z; }
	}
	public float Thickness
	{
		// This is the target thickness. RegulateThickness eases the shown thickness toward it.
		get { return _targetThickness; }
		set { _targetThickness = value; }
	}
	public Vector3 Forward
	{
		get { return Transform.forward; }
		set { Transform.forward = value; }
	}

	public void SetColor(Color color)
	{
		for (int i = 0; i < _renderers.Length; i++)
		{
			_renderers[i].material.SetVector("_Color", color);
		}
	}

	public Vector3 HitPoint
	{
		get { return _hitPoint; }
		set { _hitPoint = value; }
	}

	public Color GetColor()
	{
		// Reads the color only from the first MeshRenderer under Scaler, while SetColor writes to
		// every child renderer.
		return Scaler.GetComponentInChildren<MeshRenderer>().material.GetVector("_Color");
	}

	/// <summary>
	/// Caches the components that Update relies on, collapses the beam to zero scale so it grows
	/// in, and registers the beam in AllBeams.
	/// </summary>
	void OnEnable()
	{
		Transform = transform;
		Scaler.localScale = Vector3.zero;
		_currentThickness = 0;

		Renderer = GetComponentInChildren<Renderer>(true);
		_renderers = GetComponentsInChildren<Renderer>(true);

		_fmodSetParameter = SoundEmitter.GetComponent<FmodSetParameter>();
		_lightBeamVibration = FindObjectOfType<LightBeamVibration>();

		// The null checks mean the particle child is created once per component, not again on each
		// re-enable.
		if (_edgeHitParticleTransform == null)
		{
			_edgeHitParticleTransform = Instantiate(EdgeHitParticlesPrefab, transform).transform;
		}
		if (_edgeHitParticleSystem == null)
		{
			_edgeHitParticleSystem = _edgeHitParticleTransform.GetComponent<ParticleSystem>();
			// The emission module is cached so that SetEdgeHitParticles can switch emission on and
			// off.
			_edgeHitEmission = _edgeHitParticleSystem.emission;
		}
		SetEdgeHitParticles(false, HitPoint);

		_tubeLight = Renderer.GetComponent<TubeLight>();

		if (!AllBeams.Contains(this))
		{
			AllBeams.Add(this);
		}
	}

	void OnDisable()
	{
		if (AllBeams.Contains(this))
		{
			AllBeams.Remove(this);
		}
	}

	/// <summary>
	/// Links both ways: DestroyBeam removes this beam again from each crystal's ConnectedBeams.
	/// </summary>
	public void AssignCrystals(CrystalBall anchor, CrystalBall target)
	{
		AnchorCrystal = anchor;
		AnchorCrystal.ConnectedBeams.Add(this);
		TargetCrystal = target;
		TargetCrystal.ConnectedBeams.Add(this);
	}

	/// <summary>
	/// Unlinks from whichever crystals are still set, then destroys the beam's GameObject.
	/// </summary>
	public void DestroyBeam()
	{
		if (AnchorCrystal != null)
		{
			AnchorCrystal.ConnectedBeams.Remove(this);
		}
		if (TargetCrystal != null)
		{
			TargetCrystal.ConnectedBeams.Remove(this);
		}
		Destroy(Transform.gameObject);
	}

	/// <summary>
	/// Order matters. Align sets the position and direction, then RegulateLength sets the Length
	/// that the cast range and the light count read. The cast then sets Thickness and DangerAmount
	/// before the later steps use them.
	/// </summary>
	void Update()
	{
		Align();
		RegulateLength();
		CheckIfBeamIsAboutToBreak();
		AnimateFlow();
		RegulateThickness();
		CreateAndManageLightObjects();
		MoveSoundEmitter();
	}

	void Align()
	{
		AnchorPosition = AnchorCrystal.Transform.position;
		Vector3 direction = TargetCrystal.Transform.position - AnchorPosition;
		Forward = direction;
	}

	void RegulateLength()
	{
		float distance = StaticHelperClass.CalculateDistance(AnchorPosition, TargetPosition);
		Vector3 v = Scaler.localScale;
		v.z = distance;
		Scaler.localScale = v;
		// Keeps the visible mesh at the midpoint of the two ends. The tube light gets the same
		// length.
		Renderer.transform.position = Vector3.Lerp(AnchorPosition, TargetPosition, 0.5f);
		_tubeLight.m_Length = distance;
	}

	/// <summary>
	/// First, SphereCastAll marks shrinkables near the axis. Then a bisection on the cast radius
	/// runs, starting at WarningDistance with a step of half. A hit on an obstacle shrinks the
	/// radius and records the obstacle's distance from the axis. A miss or a crystal hit grows the
	/// radius. For example, with 0.75: radius 0.75 hits, then 0.375 misses, then 0.5625, and so on.
	/// If the 0.75 cast misses, mult becomes 1.5 and the loop ends.
	/// </summary>
	void CheckIfBeamIsAboutToBreak()
	{
		RaycastHit hit;
		var maxIterations = 6;

		var castDist = WarningDistance;
		var warningDist = WarningDistance;
		var multMin = 1f;
		var mult = 1f;
		var hitOnObstacle = false;

		// Casts reach one unit less than the beam length.
		float rangeCheck = Length - 1f;
		RaycastHit[] hits = Physics.SphereCastAll(AnchorPosition, castDist, Forward, rangeCheck, LayersBeamCanHit, QueryTriggerInteraction.Ignore);

		if (hits.Length > 0)
		{
			foreach (var curHit in hits)
			{
				if (ShadowShrink.AllShrinkables.TryGetValue(curHit.transform.gameObject, out ShadowShrink shrink))
				{
					_hitShrinkables.Add(shrink);
					shrink.IgnoreRaycasts = true;

					// Forward has unit length, so the length of this cross product is the
					// perpendicular distance of the centre from the axis. For example, with radius
					// 0.15 the squared threshold is 0.3² = 0.09.
					Vector3 cross = Vector3.Cross(Forward, shrink.transform.position - AnchorPosition);

					if (cross.sqrMagnitude < Mathf.Pow(LightBeamRadius * 2, 2f))
					{
						shrink.HitByBeam = true;
					}
				}
			}
		}

		for (var iter = 0; iter < maxIterations; iter++)
		{
			multMin *= .5f;
			// This is reached only after a miss or a crystal hit at full radius has pushed mult
			// above 1.
			if (castDist*mult > WarningDistance)
			{
				break;
			}

			var currCastDist = castDist*mult;
			var reSphereCast = false;
			var sphereCastAttempts = 0;

			// Unmarks every shrinkable gathered so far, including those from the SphereCastAll
			// pass. The marks left after the loop come from the last iteration that ran.
			ClearShrinkables();

			// A shrinkable hit is made raycast-transparent and the cast repeats, up to 20 times,
			// so the cast can see past it.
			do
			{
				reSphereCast = false;
				sphereCastAttempts++;
				if (Physics.SphereCast(AnchorPosition, currCastDist, Forward, out hit, rangeCheck, LayersBeamCanHit, QueryTriggerInteraction.Ignore))
				{
					GameObject hitObj = hit.transform.gameObject;
					if (ShadowShrink.AllShrinkables.TryGetValue(hitObj, out ShadowShrink shrink))
					{
						reSphereCast = true;
						_hitShrinkables.Add(shrink);
						shrink.IgnoreRaycasts = true;

						// The shrinkable counts as hit only once the radius has narrowed to the
						// beam diameter or less.
						if (currCastDist <= LightBeamRadius * 2f)
						{
							shrink.HitByBeam = true;
						}
					}
					else
					{
						// Crystal hits, including the beam's own anchor, count as open space and
						// grow the radius.
						CrystalBall hitCrystalBall = CrystalBall.GetCrystalBallHit(hit, false);
						if (hitCrystalBall != null)
						{
							if (hitCrystalBall == AnchorCrystal && !UseGustavsColliderFix)
							{
								Debug.LogError("Beam hit its own crystalball, with ID " + AnchorCrystal.ID + " through collider on " + hit.collider.transform.name + ". Tell Robin!");
							}

							mult += multMin;
						}
						else
						{
							HitPoint = hit.point;
							// Perpendicular distance of the hit point from the axis. Only the last
							// obstacle hit in the loop is kept.
							warningDist = Vector3.Cross(Forward, hit.point - AnchorPosition).magnitude;
							mult -= multMin;
							hitOnObstacle = true;
						}
					}
				}
				else
				{
					mult += multMin;
				}
			}
			while (reSphereCast && sphereCastAttempts < 20);
		}

		// Example: with WarningDistance 0.75 and an obstacle at 0.3, danger is 0.6. The thickness
		// is then capped at LightBeamRadius, so 0.15 at one power.
		var interpolation = 1f - warningDist / WarningDistance;
		warningDist = Mathf.Min(warningDist, LightBeamRadius);
		Thickness = warningDist;
		DangerAmount = interpolation;
		SetColor(Color.Lerp(BeamColor, BeamDangerColor, interpolation));

		_fmodSetParameter.setParameterValue("Breaking", interpolation);
		_fmodSetParameter.setParameterValue("Harmonic", AllBeams.Count - 1);

		// Raycasts can see these objects again, but HitByBeam stays set until the next
		// ClearShrinkables.
		foreach (var shadowShrink in _hitShrinkables)
		{
			shadowShrink.IgnoreRaycasts = false;
		}

		// Particles appear at HitPoint only when an obstacle was hit strictly inside the beam
		// radius.
		if (warningDist < LightBeamRadius)
		{
			SetEdgeHitParticles(hitOnObstacle, HitPoint);
		}
		else
		{
			SetEdgeHitParticles(false, HitPoint);
		}
	}

	void ClearShrinkables()
	{
		foreach (var shrink in _hitShrinkables)
		{
			// Skips shrinkables that have been destroyed since they were added.
			if (shrink != null)
			{
				shrink.HitByBeam = false;
				shrink.IgnoreRaycasts = false;
			}
		}
		_hitShrinkables.Clear();
	}

	void RegulateThickness()
	{
		float t = _targetThickness;
		// Moves the shown thickness a deltaTime*10 share of the remaining gap each frame, about a
		// sixth at 60 fps.
		_currentThickness = Mathf.Lerp(_currentThickness, t, Time.deltaTime * 10f);
		Vector3 s = Vector3.one * _currentThickness;

		// Random jitter grows with danger, up to 0.4 × MaximumThickness at full danger, plus a
		// small noise of up to 0.01.
		s += (Vector3.one * DangerAmount * MaximumThickness * Random.value) * 0.4f;
		s += (Vector3.one * Random.value) * 0.01f;

		Vector3 newBallSize = new Vector3(
			BallScaleFactors.x,
			s.y * BallScaleFactors.y,
			s.z * BallScaleFactors.z
		);
		// Within 1 unit of either end, a ball scales with that distance. At 0.5 units it is half
		// size, so balls fade at the crystals.
		float minDist = 1f;
		if (CalculateClosestDist(LightBall1.position) <= minDist)
		{
			LightBall1.localScale = Vector3.Lerp(Vector3.zero, newBallSize, CalculateClosestDist(LightBall1.position));
		}
		else
		{
			LightBall1.localScale = newBallSize;
		}

		if (CalculateClosestDist(LightBall2.position) <= minDist)
		{
			LightBall2.localScale = Vector3.Lerp(Vector3.zero, newBallSize, CalculateClosestDist(LightBall2.position));
		}
		else
		{
			LightBall2.localScale = newBallSize;
		}


		RoundedEndAnchor.localScale = s * 0.5f;
		RoundedEndAnchor.position = AnchorPosition;
		RoundedEndTarget.localScale = s * 0.5f;
		RoundedEndTarget.position = TargetCrystal.Position;

		// Restores the length so that the thickness vector does not overwrite it.
		s.z = Scaler.localScale.z;
		Scaler.localScale = s;
	}

	float CalculateClosestDist(Vector3 posToCompare)
	{
		float distanceOne = Vector3.Distance(posToCompare, AnchorPosition);
		float distanceTwo = Vector3.Distance(posToCompare, TargetPosition);

		return Mathf.Min(distanceOne, distanceTwo);
	}

	void AnimateFlow()
	{
		// Each ball shows only while its crystal sends power in that direction. Both balls are
		// moved even when hidden.
		LightBall1.gameObject.SetActive(AnchorCrystal.SendsPowerTo.Contains(TargetCrystal));
		LightBall2.gameObject.SetActive(TargetCrystal.SendsPowerTo.Contains(AnchorCrystal));

		MoveBall(LightBall1, AnchorCrystal.Position, TargetCrystal.Position);
		MoveBall(LightBall2, TargetCrystal.Position, AnchorCrystal.Position);
	}

	/// <summary>
	/// Snaps the ball onto the from-to line and adds deltaTime to its fraction of the length, so a
	/// full trip takes one second. Example: on a length of 4, a ball at 3.9 with dt 0.05 reaches
	/// 4.1 and wraps to 0.1.
	/// </summary>
	void MoveBall(Transform ball, Vector3 from, Vector3 to)
	{
		Vector3 direction = (to - from).normalized;
		float distance = StaticHelperClass.CalculateDistance(from, to);
		// Projecting removes any sideways offset, so the ball stays on the line when the crystals
		// move.
		ball.position = from + Vector3.Project(ball.position - from, to - from);
		float currentDistanceFromOrigin = StaticHelperClass.CalculateDistance(from, ball.position);
		float ratio = currentDistanceFromOrigin / distance;
		ratio += Time.deltaTime;
		ball.position = from + direction * distance * ratio;
		currentDistanceFromOrigin = StaticHelperClass.CalculateDistance(from, ball.position);
		if (currentDistanceFromOrigin >= distance)
		{
			currentDistanceFromOrigin %= distance;
			ball.position = from + direction * currentDistanceFromOrigin;
		}
	}

	void MoveSoundEmitter()
	{
		if (SoundEmitter == null)
		{
			return;
		}
		if (playerCameraTransform == null)
		{
			// The camera transform is looked up lazily and kept once it is found.
			playerCameraTransform = Player_Manager.Instance.Common.PlayerCameraTransform;
		}
		if (playerCameraTransform == null)
		{
			return;
		}
		Vector3 soundHit = playerCameraTransform.position;

		// Projects the camera onto the beam line. A helper result of 1 moves the point to the
		// anchor, any other positive result moves it to the target, and 0 or less keeps the
		// projection.
		soundHit = AnchorPosition + Vector3.Project(soundHit - AnchorPosition, TargetCrystal.Position - AnchorPosition);
		int sectionToCheckAgainst = StaticHelperClass.PointOnWhichSideOfLineSegment(AnchorPosition, TargetCrystal.Position, soundHit);
		if (sectionToCheckAgainst > 0)
		{
			if (sectionToCheckAgainst == 1)
			{
				soundHit = AnchorPosition;
			}
			else
			{
				soundHit = TargetCrystal.Position;
			}
		}
		SoundEmitter.transform.position = soundHit;
	}

	void CreateAndManageLightObjects()
	{
		BeamConnector beam = this;

		// Example: Length 2.5 with spacing 1 needs 3 lights. A list of 5 loses indices 4 and 3,
		// and new lights are parented to the beam.
		int lightNecessary = Mathf.CeilToInt(beam.Length / LightObjectDistance);

		// The lights are stored per beam in a static dictionary on CrystalBall.
		if (!CrystalBall.ConnectedBeamsAndLights.ContainsKey(beam))
		{
			CrystalBall.ConnectedBeamsAndLights.Add(beam, new List<Light>());
		}
		List<Light> lightsOnBeam = CrystalBall.ConnectedBeamsAndLights[beam];
		int lightDifference = lightNecessary - lightsOnBeam.Count;
		if (lightDifference > 0)
		{
			for (int i = 0; i < lightDifference; i++)
			{
				Light l = Instantiate(LightParticlePrefab).GetComponent<Light>();
				l.transform.parent = beam.Transform;
				lightsOnBeam.Add(l);
			}
		}
		else if (lightDifference < 0)
		{
			for (int i = lightsOnBeam.Count-1; i >= lightNecessary; i--)
			{
				Destroy(lightsOnBeam[i].gameObject);
				lightsOnBeam.RemoveAt(i);
			}
		}

		AlignLightObjects(lightsOnBeam, beam);
	}

	void AlignLightObjects(List<Light> lights, BeamConnector beam)
	{
		float distance = beam.Length;
		Vector3 targetPosition = beam.AnchorPosition + beam.Forward * distance;
		int amount = lights.Count;
		// A single light is placed at the midpoint, because i / (amount - 1) would divide by zero.
		// With zero lights nothing is placed.
		if (amount == 1)
		{
			lights[0].transform.position = Vector3.Lerp(beam.AnchorPosition, targetPosition, 0.5f);
		}
		else
		{
			for (int i = 0; i < amount; i++)
			{
				// The ends are included: 3 lights sit at fractions 0, 0.5 and 1.
				float fraction = i / (amount - 1f);
				Vector3 newPos = Vector3.Lerp(beam.AnchorPosition, targetPosition, fraction);
				lights[i].transform.position = newPos;
			}
		}

		ColorAndResizeLightObjects(lights, beam);
	}

	void ColorAndResizeLightObjects(List<Light> lights, BeamConnector beam)
	{
		beam.GetColor();
		_tubeLight.m_Color = Color.Lerp(LightColor, LightDangerColor, DangerAmount);
		float addedPowers = AnchorCrystal.PoweredBy.Count;
		// The target range scales with the power count and the thickness ratio. For example, 2
		// powers at full thickness give 2.27 × 2 = 4.54.
		float minRange = Mathf.Lerp(LightObjectRangeMinimum * addedPowers, LightObjectRangeMaximum * addedPowers, _targetThickness / LightBeamRadius);
		_tubeLight.m_Range = Mathf.Lerp(_tubeLight.m_Range, minRange, Time.deltaTime * 10f);

		// Flicker is limited by clamping deltaTime to 0.01. Only the first term scales with
		// danger.
		float falloff = beam.DangerAmount * Random.value * Mathf.Clamp(Time.deltaTime, 0f, 0.01f);
		float falloff2 = Random.value * Mathf.Clamp(Time.deltaTime, 0f, 0.01f);
		_tubeLight.m_Range += (falloff) * 5f;
		_tubeLight.m_Range += (falloff2) * 3f;

		// The factor deltaTime*10 sets this point, so at 60 fps it sits about a sixth of the way
		// from the scaled minimum to the scaled maximum.
		float minBorder = Mathf.Lerp(LightGradientMinimum * addedPowers, LightGradientMaximum * addedPowers, Time.deltaTime * 10f);
		_tubeLight.GradientFactor = Mathf.Lerp(_tubeLight.GradientFactor, minBorder, Time.deltaTime * 10f);
		_tubeLight.GradientFactor += falloff * 3f;
		_tubeLight.GradientFactor += falloff2 * 5f;
	}

	void SetEdgeHitParticles(bool particlesEnabled, Vector3 newPosition)
	{
		// Turns emission on or off. Particles already emitted are left as they are.
		_edgeHitEmission.enabled = particlesEnabled;
		_edgeHitParticleTransform.position = newPosition;
	}

	public void DisableTubeLightForDexLevels()
	{
		if (TubeLightHasBeenDisabledForDexLevel)
		{
			return;
		}
		// Hides the renderer object that carries the TubeLight, and gives LightBeam a fixed flat
		// scale.
		Renderer.gameObject.SetActive(false);

		LightBeam.localScale = new Vector3(5f, 0.5f, 5f);

		TubeLightHasBeenDisabledForDexLevel = true;
	}

	public Transform LightBeam;
	private float _targetThickness;
	private float _currentThickness;
	private TubeLight _tubeLight;
	private Transform playerCameraTransform;
	public void EdgeHitPointInRelationToCamera()
	{
	}

	private Vector3 _hitPoint;
	private float _ball1Timer;
	private float _ball2Timer;
}
