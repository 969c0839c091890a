/*
 * Checks btl_chr_ippo_temae_get in both directions with the areas reversed: index 6 holds area 5,
 * a character, so x goes to -2.65 - 0.8 = -3.45, while index 5 holds area 6 and gives -1.85.
 */
using UnityEngine;
using Xunit;

public class GameSystemTests
{
	[Fact]
	public void ippo_temae_is_one_step_towards_the_side_that_the_area_faces()
	{
		game_lib_work work = new game_lib_work();
		for (int i = 0; i < 12; i++)
		{
			work.btl_chr_area[i] = (short)(11 - i);
		}
		Vector3 pos = new Vector3(-2.65f, -1.48f, 11.5f);
		Vector3 chr = Glb.Wk.game_system.btl_chr_ippo_temae_get(work, pos, 6);
		Vector3 mon = Glb.Wk.game_system.btl_chr_ippo_temae_get(work, pos, 5);
		Assert.Equal(-3.45f, chr.x, 4);
		Assert.Equal(-1.85f, mon.x, 4);
		Assert.Equal((pos.y, pos.z), (chr.y, chr.z));
		Assert.Equal((pos.y, pos.z), (mon.y, mon.z));
	}
}
