// Stand-in for the engine's Input System package: the PlayerInput component, which holds the
// player's actions asset and enables its actions while input is active.
namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private InputActionAsset m_Actions;
        private bool m_InputActive;

        /// <summary>Set by the scene (the engine's editor would); a new asset takes over active input.</summary>
        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                bool active = m_InputActive;
                if (active)
                    DeactivateInput();
                m_Actions = value;
                if (active)
                    ActivateInput();
            }
        }

        public void ActivateInput()
        {
            if (m_Actions == null)
                return;
            m_Actions.Enable();
            m_InputActive = true;
        }

        public void DeactivateInput()
        {
            if (m_Actions != null)
                m_Actions.Disable();
            m_InputActive = false;
        }

        private void OnEnable()
        {
            ActivateInput();
        }

        private void OnDisable()
        {
            DeactivateInput();
        }
    }
}
