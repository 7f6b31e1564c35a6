// Stand-in for Unity's events, pointer interfaces and UI (UnityEngine.Events, UnityEngine.EventSystems,
// UnityEngine.UI), TextMeshPro's text (TMPro) and Unity IAP's failure reasons (UnityEngine.Purchasing).
// Nothing is drawn: graphics keep their colour, text, fill and value.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        /// <summary>
        /// Not clamped here; Unity keeps fillAmount between 0 and 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field: it is not clamped to a range and raises no change event, unlike Unity's
        /// Slider, which clamps to its minimum and maximum and fires onValueChanged.
        /// </summary>
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }
}
