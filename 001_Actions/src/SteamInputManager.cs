/*
 * Keeps one SteamInput session alive across scenes and exposes its init state and an input handle
 * array. Reading Instance, and so Initialized or InputHandles, creates the manager on a new
 * GameObject if none exists. A failed Init in Awake is retried in OnEnable, and only the
 * registered instance shuts SteamInput down when destroyed.
 */
using UnityEngine;
using Steamworks;

[DisallowMultipleComponent]
public class SteamInputManager : MonoBehaviour
{
	protected static bool s_EverInitialized;

	protected static SteamInputManager s_instance;
	/// <summary>
	/// AddComponent runs Awake at once, which registers s_instance, so the new component comes back
	/// already set up.
	/// </summary>
	protected static SteamInputManager Instance {
		get {
			if (s_instance == null) {
				return new GameObject("SteamInputManager").AddComponent<SteamInputManager>();
			}
			return s_instance;
		}
	}

	protected bool m_bInitialized = false;
	public static bool Initialized {
		get {
			return Instance.m_bInitialized;
		}
	}

	protected virtual void Awake() {
		if (s_instance != null) {
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);

		//Initializes the Steam Input API. Must be called before using any other Steam Input function.
		m_bInitialized = SteamInput.Init(false);
		if (!m_bInitialized)
		{
			Debug.LogError("[Steamworks.NET] SteamInput_Init() failed.", this);
			return;
		}

		Debug.Log("[Steamworks.NET] SteamInput_Init() Succeeded.", this);

		m_InputHandles = new InputHandle_t[Constants.STEAM_INPUT_MAX_COUNT];
	}

	protected virtual void OnEnable() {
		if (s_instance == null) {
			s_instance = this;
		}

		if (!m_bInitialized) {
			m_bInitialized = SteamInput.Init(false);
			m_InputHandles = new InputHandle_t[Constants.STEAM_INPUT_MAX_COUNT];
		}
	}

	InputHandle_t[] m_InputHandles;

	public static InputHandle_t[] InputHandles {
		get {
			return Instance.m_InputHandles;
		}
	}

	protected virtual void OnDestroy() {
		if (s_instance != this) {
			return;
		}

		s_instance = null;

		if (!m_bInitialized) {
			return;
		}

		SteamInput.Shutdown();

		m_bInitialized = false;
	}
}
