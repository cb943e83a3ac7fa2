/*
 * Runs the descent through a level's shapes as a state machine. The player sits on the current
 * shape (Idle) until it touches that shape's goal, then drops to 12 units below the goal
 * (FallFromShape). The next shape is then placed 12 units below the player and shown while the
 * player falls onto it (FallToShape), after which Idle resumes on the new index. Update checks
 * positions each frame and calls ChangeState, which runs the leave steps of the old state and the
 * enter steps of the new one, while FixedUpdate caps fall speed. Setup must precede Update, and
 * SetPlayer must precede any fall.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stage : MonoBehaviour {
	enum State {
		Idle,
		FallFromShape,
		FallToShape,
		Goal,
	};

	/// <summary>
	/// This distance is also doubled to -24 when Setup lays out every shape ahead of time.
	/// </summary>
	private static readonly float ENOUGH_FALLING_DISTANCE = -12.0f;
	private static readonly float ENOUGH_CLOSE_DISTANCE = 0.5f;
	/// <summary>
	/// Depth below the current shape at which IsDead reports a death.
	/// </summary>
	private static readonly float DISTANCE_SUFFICIENT_TO_JUDGE_DEATH = -20.0f;

	private List<StageShape> m_Shapes;
	private GameObject m_Player;
	private Rigidbody m_PlayerRigidbody;
	private PlayerControl m_PlayerControl;
	private StageShape m_GoalShape;
	private int m_CurrentIndex;
	private bool m_bGoal;

	private float m_FallFromShapeY;
	private float m_FallToShapeY;
	private string m_Material;
	private State m_TransitionState;

	// Events
	private System.Action<StageShape> onShapeChanged { get; set; }
	private System.Action<int, int> onLand { get; set; }

	public string GetMaterial() {
		return m_Material;
	}

	public void Setup(List<StageShape> shapes, string material, int beginningShapeIndex, bool bVisibleAll, System.Action<StageShape> onShapeChanged, System.Action<int, int> onLand) {
		m_Material = material;
		m_Shapes = shapes;
		m_CurrentIndex = beginningShapeIndex;
		m_bGoal = false;
		m_FallFromShapeY = 0.0f;
		m_FallToShapeY = 0.0f;
		this.onShapeChanged = onShapeChanged;
		this.onLand = onLand;

		// Show shapes far in front direction
		if (bVisibleAll) {
			// Shapes before the starting index are left alone. The first shape shown keeps its own
			// position, and each later one is placed 24 below the previous shape's goal.
			StageShape prev = null;
			int i = 0;
			foreach (StageShape shape in shapes) {
				if (i < beginningShapeIndex) {
					i++;
					continue;
				}
				if (prev != null) {
					Vector3 pos = prev.GetGoalPosition();
					pos.y += ENOUGH_FALLING_DISTANCE * 2;
					shape.transform.position = pos;
				}
				shape.gameObject.SetActive(true);
				prev = shape;
				i++;
			}
		}

		// Find goal shape
		m_GoalShape = null;
		// The last goal shape found wins, and any non-goal shape after it is logged as an error.
		foreach (StageShape shape in shapes) {
			if (shape.IsGoalShape()) {
				m_GoalShape = shape;
			} else if (m_GoalShape != null) {
				Debug.LogError("GoalShapeより後ろにShapeが存在している");
			}
		}

		// On a new Stage the state field is already Idle, so this runs Idle's leave and enter
		// steps: haptics are paused and resumed if a player is set, and the starting shape is
		// shown and reported.
		ChangeState(State.Idle);
	}

	void Update() {
		StageShape currentShape = m_Shapes[m_CurrentIndex];

		switch (m_TransitionState) {
			case State.Idle:
				if (currentShape.DetectedTouchingGoal()) {
					// Touching the goal of the goal shape ends the level; on any other shape it
					// starts the drop to the next one.
					if (currentShape.IsGoalShape()) {
						ChangeState(State.Goal);
					} else {
						ChangeState(State.FallFromShape);
					}
				}
				break;

			case State.FallFromShape:
				if (m_Player.transform.position.y <= m_FallFromShapeY) {
					ChangeState(State.FallToShape);
				}
				break;

			case State.FallToShape:
				if (m_Player.transform.position.y <= m_FallToShapeY) {
					ChangeState(State.Idle);
				}
				break;
		}
	}

	void FixedUpdate() {
		switch (m_TransitionState) {
			case State.FallFromShape:
			case State.FallToShape:
				// Fall speed is capped at 40 so the player cannot overshoot the landing check
				// between frames.
				Vector3 vel = Vector3.ClampMagnitude(m_PlayerRigidbody.velocity, 40.0f);
				m_PlayerRigidbody.velocity = vel;
				break;
		}
	}

	private void ChangeState(State state) {
		// Leaving FallToShape reports the landing with the already advanced index and the shape
		// count. Leaving Idle pauses haptics until Idle is entered again.
		switch (m_TransitionState) {
			case State.FallToShape:
				if (onLand != null) {
					onLand(m_CurrentIndex, m_Shapes.Count);
				}
				break;
			case State.Idle:
				if (m_PlayerControl != null) {
					m_PlayerControl.PauseHaptic();
				}
				break;
		}

		m_TransitionState = state;
		switch (m_TransitionState) {
			case State.Goal:
				m_bGoal = true;
				break;

			case State.Idle: {
				StageShape currentShape = m_Shapes[m_CurrentIndex];
				currentShape.gameObject.SetActive(true);

				if (m_PlayerControl != null) {
					m_PlayerControl.ResumeHaptic();
				}

				// The callback is invoked without a null check, so Setup must receive one.
				onShapeChanged(currentShape);
				break;
				}

			case State.FallFromShape: {
					StageShape currentShape = m_Shapes[m_CurrentIndex];
					m_FallFromShapeY = currentShape.GetGoalPosition().y + ENOUGH_FALLING_DISTANCE;
					break;
				}

			case State.FallToShape: {
					StageShape currentShape = m_Shapes[m_CurrentIndex];
					// Index + 1 exists because this state is only entered from a non-goal shape,
					// and Build marks only the last shape as the goal.
					StageShape nextShape = m_Shapes[m_CurrentIndex + 1];

					// Move Player to right position
					m_PlayerRigidbody.velocity = new Vector3(0, m_PlayerRigidbody.velocity.y, 0);		
					// With its horizontal speed zeroed, the player falls straight onto the next
					// shape, which is placed 12 units beneath the player's current position.
					Vector3 nextPosition = m_Player.transform.position;
					nextPosition.y += ENOUGH_FALLING_DISTANCE;
					nextShape.transform.position = nextPosition;

					// Change visible state of shapes
					currentShape.gameObject.SetActive(false);
					nextShape.gameObject.SetActive(true);

					// Adjust FallToShapeY
					m_FallToShapeY = nextShape.transform.position.y + ENOUGH_CLOSE_DISTANCE;

					// Notify
					onShapeChanged(null);

					// The index advances last, so everything above still refers to the shape being
					// left. Update returns to Idle once the player is within 0.5 above the new
					// shape.
					m_CurrentIndex++;
					break;
				}
		}
	}

	public void SetPlayer(GameObject player) {
		m_Player = player;
		m_PlayerRigidbody = m_Player.GetComponent<Rigidbody>();
		m_PlayerControl = m_Player.GetComponent<PlayerControl>();
	}

	public void SetSkybox(Material material) {
		RenderSettings.skybox = material;
	}

	public void SetSkybox(string pattern) {
		Material nextMaterial = (Material)Resources.Load("Material/" + pattern + "/Skybox");
		SetSkybox(nextMaterial);
	}

	public Material GetSkybox() {
		return RenderSettings.skybox;
	}

	public bool IsDead() {
		// Death is only judged while Idle, because falls between shapes drop far below the current
		// shape.
		if (m_TransitionState != State.Idle) {
			return false;
		}

		StageShape currentShape = m_Shapes[m_CurrentIndex];
		// With the shape at y 0 and its goal at -5, the player counts as dead at y -25 or lower.
		return m_Player.transform.position.y <= Mathf.Min(currentShape.transform.position.y, currentShape.GetGoalPosition().y) + DISTANCE_SUFFICIENT_TO_JUDGE_DEATH;
	}

	public bool DetectedTouchingGoal() {
		return m_bGoal;
	}

	public Vector3 GetGoalPosition() {
		return m_GoalShape.GetGoalPosition();
	}

	public int GetCurrentIndex() {
		return m_CurrentIndex;
	}

	public int GetShapeNum() {
		return m_Shapes.Count;
	}

	public List<StageShape> GetShapes() {
		return m_Shapes;
	}

	public void ActivateCurrentShapeAndDeactivateOthers() {
		int i = 0;
		foreach (StageShape shape in m_Shapes) {
			shape.gameObject.SetActive(m_CurrentIndex == i);
			++i;
		}
	}

	public void PlayGoalLight() {
		m_GoalShape.PlayGoalLight();
	}

	public void SetMaterial(string pattern) {
		m_Material = pattern;
		foreach (StageShape shape in m_Shapes) {
			shape.SetMaterial(pattern);
		}
	}
}
