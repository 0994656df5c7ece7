/*
 * Eight camera states; Off comes first, so an unset field holds 0 and reads as Off.
 */
using UnityEngine;

namespace SonicDash.Cameras {
    public enum CameraStates {
        Off,
		IntroCutscene,
		Following,
		TeamSwapping,
		EnerBeamFollowing,
		Dashing,
		FollowingOnHighRails,
		SpringJumping,
    }
}
