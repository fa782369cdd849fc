// Stand-in for the engine's Input System rebinding sample (UnityEngine.InputSystem.Samples.RebindUI):
// one row of the controls menu; the game invokes its event after a bulk change of bindings.
using UnityEngine.Events;

namespace UnityEngine.InputSystem.Samples.RebindUI
{
    public class RebindActionUI : MonoBehaviour
    {
        public UnityEvent completeBulkRebindEvent = new UnityEvent();
    }
}
