/*
 * Gives press feedback by tinting every tk2dSprite and UISprite on the same GameObject with
 * ColorPressed, then returning them to ColorNormal. Awake and OnDisable set the normal colour.
 * StartEffect applies the pressed colour and starts EndEffect, which restores the normal colour
 * after 0.15 seconds.
 */
using UnityEngine;
using System.Collections;

namespace PRIRATIX
{
    public class GamepadIcon_PressEffect : MonoBehaviour
    {
        [Tooltip("Эффект запускается при дропе итема.")]
        public bool DropItemEffect;

        [Tooltip("Цвет для спрайта кнопки в нормальном состоянии иконки.")]
        public Color ColorNormal = Color.white;
        [Tooltip("Цвет для спрайта кнопки в нажатом состоянии иконки.")]
        public Color ColorPressed = Color.white;

        void Awake()
        {
            tk2dSprite[] tk2d_sprites = GetComponents<tk2dSprite>();
            foreach (var tk2d_sprite in tk2d_sprites)
            {
                tk2d_sprite.color = ColorNormal;
            }

            UISprite[] ui_sprites = GetComponents<UISprite>();
            foreach (var ui_sprite in ui_sprites)
            {
                ui_sprite.color = ColorNormal;
            }
        }

        /// <summary>
        /// Deactivating the GameObject stops its coroutines. Restoring the colour here keeps a
        /// disable during the effect from leaving the pressed tint in place.
        /// </summary>
        void OnDisable()
        {
            tk2dSprite[] tk2d_sprites = GetComponents<tk2dSprite>();
            foreach (var tk2d_sprite in tk2d_sprites)
            {
                tk2d_sprite.color = ColorNormal;
            }

            UISprite[] ui_sprites = GetComponents<UISprite>();
            foreach (var ui_sprite in ui_sprites)
            {
                ui_sprite.color = ColorNormal;
            }
        }

        public virtual void StartEffect()
        {
            tk2dSprite[] tk2d_sprites = GetComponents<tk2dSprite>();
            foreach (var tk2d_sprite in tk2d_sprites)
            {
                tk2d_sprite.color = ColorPressed;
            }

            UISprite[] ui_sprites = GetComponents<UISprite>();
            foreach (var ui_sprite in ui_sprites)
            {
                ui_sprite.color = ColorPressed;
            }

            // Stopping any earlier EndEffect means repeated presses restart the 0.15 s timer
            // instead of an older one restoring the colour early.
            StopAllCoroutines();

            StartCoroutine(EndEffect());
        }

        /// <summary>
        /// Sprites are looked up again when the wait ends, so components added or removed in the
        /// meantime are handled.
        /// </summary>
        private IEnumerator EndEffect(float time_to_end_in_sec = 0.15f)
        {
            yield return new WaitForSeconds(time_to_end_in_sec);

            tk2dSprite[] tk2d_sprites = GetComponents<tk2dSprite>();
            foreach (var tk2d_sprite in tk2d_sprites)
            {
                tk2d_sprite.color = ColorNormal;
            }

            UISprite[] ui_sprites = GetComponents<UISprite>();
            foreach (var ui_sprite in ui_sprites)
            {
                ui_sprite.color = ColorNormal;
            }
        }
    }
}
