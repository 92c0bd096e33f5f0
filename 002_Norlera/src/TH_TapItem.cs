/*
 * Tappable item ids; ThunderView is 0 and the default, and Hall_Paintings is 17.
 */
using UnityEngine;

public enum TH_TapItem{ThunderView, Trunk, Door_Garden,Door_Kitchen,Door_Basement,Door_Living,Door_Hall,Reward,
		Twiggy, Chef, Stomp, Edison, Twiggo, Clara, Grammy, Ding, Hall_GoldTrophies, Hall_Paintings}
