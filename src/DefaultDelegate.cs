/*
 * Parameterless callback types for clicks and for animation completion.
 */
using UnityEngine;

public delegate void ClickHandler();

public delegate void AnimationCompleteHandler();
