// Stand-in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components, with overridable life-cycle messages.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components. The engine messages are declared protected virtual, so a subclass overrides
    /// them and the engine (which calls the most derived method by name) runs the override once.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }

        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }

        /// <summary>True while the component is enabled on an active object.</summary>
        public virtual bool IsActive() { return isActiveAndEnabled; }

        protected virtual void OnRectTransformDimensionsChange() { }

        protected virtual void OnBeforeTransformParentChanged() { }

        protected virtual void OnTransformParentChanged() { }

        protected virtual void OnDidApplyAnimationProperties() { }

        protected virtual void OnCanvasGroupChanged() { }

        protected virtual void OnCanvasHierarchyChanged() { }

        /// <summary>True once the component has been destroyed.</summary>
        public bool IsDestroyed() { return this == null; }
    }
}
