/*
 * Boss mine that accepts visitors by passing itself to the visitor's Visit overload.
 */
using SonicDash.Boss;
using UnityEngine;
using SonicDash.Utils;
using SonicDash.Constants;
using SonicDash.Track;

namespace SonicDash.Boss {
	public class BossPermanentMineController : BossMineController, Visitable {
		public void Accept(Visitor vistior) {
			vistior.Visit(this);
		}
	}
}
