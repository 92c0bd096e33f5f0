/*
 * Selectable icon ids, with None last at 4 rather than 0.
 */
using UnityEngine;

public enum TH_SelectIcon {ThunderView, SpeechBubble, Door, Trophy, None}
