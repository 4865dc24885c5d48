/*
 * Resolves the barista bar's staff position and view through the gym service on each access.
 */
using UnityEngine;

namespace AI
{
	public class BarTarget : TargetPositionBase, ITargetPosition
	{
		public Transform Target => _gymService.BaristaBar.StaffPos;
		public BarView BarView => _gymService.BaristaBar;
		public CustomerSex BaristaSex { get; set; }
	}
}
