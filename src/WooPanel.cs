using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Belnolio.Panels
{
    /// <summary>
    /// A panel is open while its GameObject is active. It calls its subclass's OnInit on the first
    /// awake, OnOpen when it opens and OnOpenEnd once the open animation has played, OnClose and
    /// OnCloseEnd around closing, and PanelUpdate every frame while open.
    /// </summary>
    public class WooPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public float OpenAnimationTime = 0.3f;

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            SendMessage("OnClose", SendMessageOptions.DontRequireReceiver);
            gameObject.SetActive(false);
            SendMessage("OnCloseEnd", SendMessageOptions.DontRequireReceiver);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        protected virtual void Awake()
        {
            SendMessage("OnInit", SendMessageOptions.DontRequireReceiver);
        }

        protected virtual void OnEnable()
        {
            SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);

            transform.localScale = Vector3.one * 0.8f;
            transform.DOScale(Vector3.one, OpenAnimationTime).OnComplete(() =>
            {
                SendMessage("OnOpenEnd", SendMessageOptions.DontRequireReceiver);
            });
        }

        protected virtual void OnDisable()
        {
            transform.DOKill();
        }

        private void Update()
        {
            SendMessage("PanelUpdate", SendMessageOptions.DontRequireReceiver);
        }
    }
}
