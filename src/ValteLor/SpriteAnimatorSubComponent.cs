/*
 * Cycles a sprite renderer through the data's frames at a fixed rate.
 */
using UnityEngine;

namespace ValteLor
{
    public class SpriteAnimatorSubComponent : SubComponent<ISprites>
    {
        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private float framesPerSecond = 15;
    
        private int CurrentFrameIndex { get; set; }
        private float Timer { get; set; }
    
        private Sprite[] Sprites => Data.Sprites;
    
        private void Update()
        {
            if (Sprites == null || Sprites.Length == 0 || !spriteRenderer) return;
    
            Timer += Time.deltaTime;
    
            var frameDuration = 1 / framesPerSecond;
            if (Timer < frameDuration) return;
    
            // Leftover time carries over: at 15 fps each frame lasts about 0.067 s, and with 4
            // sprites the index goes 0, 1, 2, 3, 0; at most one frame advances per Update.
            Timer -= frameDuration;
            CurrentFrameIndex = (CurrentFrameIndex + 1) % Sprites.Length;
            spriteRenderer.sprite = Sprites[CurrentFrameIndex];
        }
    }
}
