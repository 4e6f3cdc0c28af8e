/*
 * Builds a keyboard-only set of input actions for driving a boat from embedded JSON, and exposes
 * its single "Player" map through typed accessors. The constructor parses the JSON, then looks up
 * the map and each of its six actions once and caches them in readonly fields, so name lookups
 * happen only at construction. PlayerActions is a small view over those cached fields: callers get
 * it from Player, enable the map, and then read Motor and Turn as Vector2 values and the four
 * button actions as presses. Nothing is enabled on construction, so no action reports input until
 * Enable is called.
 */
using UnityEngine.InputSystem;

public partial class @Boatinputactions
{
    /// <summary>
    /// The asset owns the map and its actions and is assigned only in the constructor, so each
    /// Boatinputactions instance has its own asset, and its enabled state and bindings are separate
    /// from any other instance's.
    /// </summary>
    public InputActionAsset asset { get; }
    /// <summary>
    /// Motor and Turn set initialStateCheck, so when the map is enabled a key that is already held
    /// down is read at once instead of waiting for its next change. The button actions do not, so a
    /// button held while the map is being enabled does not trigger.
    /// </summary>
    public @Boatinputactions()
    {
        // Motor's two 2DVector composites bind only up and down (W/S and the up/down arrows), so
        // Motor varies only in y. Turn's composites bind only left and right (A/D and the
        // left/right arrows), so Turn varies only in x. For example, holding W and D gives Motor
        // (0, 1) and Turn (1, 0), while holding W and S together gives Motor (0, 0). The buttons
        // are bound to space, escape, left shift and b, and with no control schemes or groups
        // every binding applies to any keyboard.
        asset = InputActionAsset.FromJson(@"{
    ""name"": ""Boatinputactions"",
    ""maps"": [
        {
            ""name"": ""Player"",
            ""id"": ""5a42f4aa-2dc1-4fb9-ade9-da5639c872ba"",
            ""actions"": [
                {
                    ""name"": ""Motor"",
                    ""type"": ""Value"",
                    ""id"": ""754fb65d-f09e-43a8-acb6-55b893e213af"",
                    ""expectedControlType"": ""Vector2"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": true
                },
                {
                    ""name"": ""Turn"",
                    ""type"": ""Value"",
                    ""id"": ""b9e3a875-c3b6-4ff4-b8da-70009091dc10"",
                    ""expectedControlType"": ""Vector2"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": true
                },
                {
                    ""name"": ""Lock"",
                    ""type"": ""Button"",
                    ""id"": ""5ac834a2-e6db-420e-9dc4-f18b8ed9d4b5"",
                    ""expectedControlType"": """",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Escape"",
                    ""type"": ""Button"",
                    ""id"": ""04c9f7da-8efd-4cad-abe5-1b03be38edec"",
                    ""expectedControlType"": """",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Supercharge"",
                    ""type"": ""Button"",
                    ""id"": ""a408ec90-ed3c-48bf-8fec-fe1b1e761258"",
                    ""expectedControlType"": """",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Lookback"",
                    ""type"": ""Button"",
                    ""id"": ""62d528ca-f60b-4c87-8a3e-b983920dce9d"",
                    ""expectedControlType"": """",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                }
            ],
            ""bindings"": [
                {
                    ""name"": ""WASD"",
                    ""id"": ""76ca472b-8974-49ca-8a11-c0b7cc77480c"",
                    ""path"": ""2DVector"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Motor"",
                    ""isComposite"": true,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": ""up"",
                    ""id"": ""c973f2c4-90f9-4630-b1ce-17eaabde7b53"",
                    ""path"": ""<Keyboard>/w"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Motor"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""down"",
                    ""id"": ""e4cf0a5f-34c8-45e9-9e8c-07be3582b4d0"",
                    ""path"": ""<Keyboard>/s"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Motor"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""Arrows"",
                    ""id"": ""822e6e32-2515-402a-a2ab-dbe8a02ca497"",
                    ""path"": ""2DVector"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Motor"",
                    ""isComposite"": true,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": ""up"",
                    ""id"": ""cb68ed86-a21d-49a0-bf52-7025b5e14595"",
                    ""path"": ""<Keyboard>/upArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Motor"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""down"",
                    ""id"": ""41482a73-b1d2-4ebd-9391-62689dc9bf21"",
                    ""path"": ""<Keyboard>/downArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Motor"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""WASD"",
                    ""id"": ""736c9ffb-46a5-4a8a-8a26-ff189c2a3dd6"",
                    ""path"": ""2DVector"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Turn"",
                    ""isComposite"": true,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": ""left"",
                    ""id"": ""96e0dc05-853a-4da3-ab07-84a942ae3636"",
                    ""path"": ""<Keyboard>/a"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Turn"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""right"",
                    ""id"": ""7eae25ce-2a13-4c27-b2d6-d21bca09f66d"",
                    ""path"": ""<Keyboard>/d"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Turn"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""Arrows"",
                    ""id"": ""a49f01e6-9a7c-403c-a600-60ca40184c9e"",
                    ""path"": ""2DVector"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Turn"",
                    ""isComposite"": true,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": ""left"",
                    ""id"": ""5115383e-749f-4b73-b50f-a4ca2ecceab9"",
                    ""path"": ""<Keyboard>/leftArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Turn"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""right"",
                    ""id"": ""2a0fdebc-e10e-4360-9880-ac4534bbde8d"",
                    ""path"": ""<Keyboard>/rightArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Turn"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": """",
                    ""id"": ""f2e2f95b-abc9-4546-a2d6-cfd94fb7cf35"",
                    ""path"": ""<Keyboard>/space"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Lock"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""a545f08f-4fbd-4f82-8ad3-7a85b4bfc42b"",
                    ""path"": ""<Keyboard>/escape"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Escape"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""89bb6635-0aa2-42ef-94fc-4d587a1f0d0a"",
                    ""path"": ""<Keyboard>/leftShift"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Supercharge"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""b8cbba20-d00f-4642-ab34-aa91974018b0"",
                    ""path"": ""<Keyboard>/b"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Lookback"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                }
            ]
        }
    ],
    ""controlSchemes"": []
}");
        // Player
        m_Player = asset.FindActionMap("Player", throwIfNotFound: true);
        // Each lookup passes throwIfNotFound, so if an action is renamed or removed in the JSON
        // without changing these strings, the constructor throws instead of leaving a field null.
        m_Player_Motor = m_Player.FindAction("Motor", throwIfNotFound: true);
        m_Player_Turn = m_Player.FindAction("Turn", throwIfNotFound: true);
        m_Player_Lock = m_Player.FindAction("Lock", throwIfNotFound: true);
        m_Player_Escape = m_Player.FindAction("Escape", throwIfNotFound: true);
        m_Player_Supercharge = m_Player.FindAction("Supercharge", throwIfNotFound: true);
        m_Player_Lookback = m_Player.FindAction("Lookback", throwIfNotFound: true);
    }

    // Player
    private readonly InputActionMap m_Player;
    /// <summary>
    /// These cache the lookups, so the PlayerActions accessors return the same InputAction objects
    /// on every call without searching by name.
    /// </summary>
    private readonly InputAction m_Player_Motor;
    private readonly InputAction m_Player_Turn;
    private readonly InputAction m_Player_Lock;
    private readonly InputAction m_Player_Escape;
    private readonly InputAction m_Player_Supercharge;
    private readonly InputAction m_Player_Lookback;
    /// <summary>
    /// A struct view over the cached Player map that keeps no state of its own beyond the wrapper
    /// reference.
    /// </summary>
    public struct PlayerActions
    {
        private @Boatinputactions m_Wrapper;
        /// <summary>
        /// Copies of the struct are cheap and all read the same actions; a PlayerActions made with
        /// default instead of through Player has a null wrapper, and every member then throws.
        /// </summary>
        public PlayerActions(@Boatinputactions wrapper) { m_Wrapper = wrapper; }
        /// <summary>
        /// Motor and Turn are Value actions read with ReadValue&lt;Vector2&gt;(). When a WASD key
        /// and an arrow key drive the same action at once, the value follows the control with the
        /// larger actuation.
        /// </summary>
        public InputAction @Motor => m_Wrapper.m_Player_Motor;
        public InputAction @Turn => m_Wrapper.m_Player_Turn;
        /// <summary>
        /// Lock, Escape, Supercharge and Lookback are Button actions, so their presses show through
        /// events such as performed or queries such as WasPressedThisFrame rather than as a
        /// Vector2.
        /// </summary>
        public InputAction @Lock => m_Wrapper.m_Player_Lock;
        public InputAction @Escape => m_Wrapper.m_Player_Escape;
        public InputAction @Supercharge => m_Wrapper.m_Player_Supercharge;
        public InputAction @Lookback => m_Wrapper.m_Player_Lookback;
        public InputActionMap Get() { return m_Wrapper.m_Player; }
        /// <summary>
        /// Enable and Disable act on the whole map, so all six actions switch together. An action
        /// of a disabled map gives its default value (zero for Motor and Turn) and raises no
        /// events.
        /// </summary>
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
    }
    /// <summary>
    /// Each access builds a new PlayerActions, but every one points at this instance's map, so
    /// enabling through one copy is seen through all of them.
    /// </summary>
    public PlayerActions @Player => new PlayerActions(this);
}
