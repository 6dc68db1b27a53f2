/*
 * Login rewards from Json/login_reward_list; Encrypt scales each gift count once and skips a null
 * list.
 */
using System.Collections.Generic;

public class LoginRewardMapper {

    public List<Gift> list;

	public void Encrypt() {
		if (list != null) {
			for (int i = 0; i < list.Count; ++i) {
				list[i].Encrypt();
			}
		}
	}
}
