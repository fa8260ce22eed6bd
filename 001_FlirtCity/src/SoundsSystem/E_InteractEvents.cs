/*
 * Lists the interaction events passed to IInteractBehavior.OnInteract; no member has an explicit
 * value, so each member's integer is its position, and inserting or reordering members shifts
 * every later value.
 */
namespace SoundsSystem
{
	public enum E_InteractEvents
	{
		/// <summary>
		/// Underlying values start at 0 here and rise by one per member, so fortune_wheel_rotate2
		/// is 45.
		/// </summary>
		button_click,
	    button_warning,
	    button_collect,
	    button_stop,
	    buy_click,
	    exit,
	    game_lose,
	    game_win,
	    levelUP,
	    wrong_click,
	    long_thinks_boy,
	    long_thinks_girl,
	    quest_completed,
	    quest_new,
	    Recover_energy,
	    Scoring_many_points,
	    Scoring_MAX_points,
	    Scoring_normal_points,
	    Scoring_small_points,
	    Scoring_zero_points,
	    send_gift,
	    speed_show,
	    speedup,
	    start_SHOW,
	    try_on,
	    try_nose,
	    upgrade_skill,
		use_buff,
	    use_bonus_bouquet,
	    use_bonus_compromising_boy,
	    use_bonus_compromising_girl,
	    use_bonus_fireworks,
	    use_bonus_gracefully,
	    use_bonus_kiss,
		click_skill,
	    use_energy,
	    work_completed,
	    start_work,
		cooking_ready,
		open_craft_window,
		start_cooking,
		take_food,
		fortune_wheel_stick,
		fortune_whell_rotate,
		take_prize,
		fortune_wheel_rotate2
	}
}
