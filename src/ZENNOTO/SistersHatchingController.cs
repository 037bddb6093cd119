/*
 * Slows the gamepad cursor while the Pencil is dragged in a hatching minigame and restores it
 * afterwards. Start hooks the Pencil's drag events and finds the scene's GamepadCursorController.
 * Drag start lowers the cursor speed and inertia, and both drag end and OnDestroy put the
 * controller's defaults back. Each Unity message here hides the base one and calls it explicitly
 * so the base setup still runs.
 */
using UnityEngine;
using Minigames;
using PRIRATIX;

namespace ZENNOTO
{
    public class SistersHatchingController : mgHatchingMovedController
    {
        public DragableObject Pencil;
        private GamepadCursorController gamepadController;

        void Start()
        {
            base.Start();
            if (Pencil)
            {
                Pencil.OnDragStart += HandleOnDragStart;
                Pencil.OnDragEnd += HandleOnDragEnd;
            }
            gamepadController = FindObjectOfType<GamepadCursorController>();
        }

        void OnDestroy()
        {
            if (Pencil)
            {
                Pencil.OnDragStart -= HandleOnDragStart;
                Pencil.OnDragEnd -= HandleOnDragEnd;
            }
            // Restoring here as well leaves the cursor at its defaults even if the object goes
            // away while a drag is still in progress.
            if (gamepadController)
            {
                gamepadController.TimeInertionOnStart = gamepadController.DefaultTimeInertionOnStart;
                gamepadController.CursorSpeed = gamepadController.DefaultCursorSpeed;
            }
            base.OnDestroy();
        }

        void OnEnable()
        {
            base.OnEnable();
            GamepadManager.OnActivate += OnGamepadActivate;
        }

        /// <summary>
        /// The manager's event is reached through the type, so removing the handler here keeps a
        /// disabled component off that shared event.
        /// </summary>
        void OnDisable()
        {
            base.OnDisable();
            GamepadManager.OnActivate -= OnGamepadActivate;
        }

        private void OnGamepadActivate(bool bActive)
        {
        }

        private void HandleOnDragStart(DragableObject obj)
        {
            if (gamepadController)
            {
                gamepadController.TimeInertionOnStart = 0.4f;
                // Speed becomes the default divided by 1.8, e.g. a default of 9 gives 5.
                gamepadController.CursorSpeed = gamepadController.DefaultCursorSpeed / 1.8f;
            }
        }

        private void HandleOnDragEnd(DragableObject obj)
        {
            if (gamepadController)
            {
                gamepadController.TimeInertionOnStart = gamepadController.DefaultTimeInertionOnStart;
                gamepadController.CursorSpeed = gamepadController.DefaultCursorSpeed;
            }
        }
    }
}
