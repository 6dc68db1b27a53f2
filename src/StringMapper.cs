/// <summary>
/// Holds every interface string. LitJson fills it from Json/string by matching each property name
/// to the key of the same name, so renaming a property cuts it off from its text. A key missing
/// from the file leaves its property null. The groups follow the screens they serve: dialogs and
/// modes, tutorial prompts, toasts, titles, ranking, charging, ads, sign-up failure, the user
/// centre and nickname errors.
/// </summary>
public class StringMapper {
    public string ok { get; set; }
    public string confirm { get; set; }
    public string share { get; set; }

    public string single_mode { get; set; }
    public string double_mode { get; set; }

    public string best_one { get; set; }
    public string best_two { get; set; }

    public string sure_to_quit { get; set; }
    public string sure_to_respawn { get; set; }
    public string buy { get; set; }
    public string money { get; set; }
    public string ecoin { get; set; }
    public string update { get; set; }
    public string unlock { get; set; }
    public string levelfull { get; set; }
    public string no_money { get; set; }
    public string no_ecoin { get; set; }
    public string no_clothes { get; set; }
    public string teach_ing { get; set; }
    public string teach_tip { get; set; }
    public string teach_up { get; set; }
    public string teach_down { get; set; }
    public string teach_left { get; set; }
    public string teach_right { get; set; }
    public string teach_click { get; set; }
    public string teach_swipe { get; set; }
    public string teach_over { get; set; }
    public string teach_love { get; set; }

    //////////////ui_toast_content//////////////////////
    public string no_money_2 { get; set; }
    public string no_ecoin_2 { get; set; }
    public string can_not_buy { get; set; }
    public string already_buy { get; set; }
    public string already_get { get; set; }

    //===================title start===================
    public string shop { get; set; }
    public string setting { get; set; }
    public string rank { get; set; }
    public string notice { get; set; }
    //===================title end===================

    //===================rank start===================
    public string rank_single { get; set; }
    /// <summary>
    /// The name must match the JSON key letter for letter, so it stays exactly as written.
    /// </summary>
    public string rank_doubel { get; set; }
    //===================rank end===================

    //===================charge start===================
    public string charge_first { get; set; }
    //===================charge end===================

    //===================ad start===================
    public string ad_tip { get; set; }
    public string ad_limei { get; set; }
    public string ad_dianru { get; set; }
    public string ad_domob { get; set; }
    //===================ad end===================

    //===================ui_register_fail start===================
    public string later_say { get; set; }
    //===================ui_register_fail end===================

    //===================usercenter start===================
    public string net_error { get; set; }
    public string time_out { get; set; }
    public string invalid_code { get; set; }
    public string code_has_used { get; set; }
    public string code_time_out { get; set; }
    public string db_error { get; set; }
    public string consume_ok { get; set; }
    public string buy_ok { get; set; }
    public string get_rmb { get; set; }
    public string get_coin { get; set; }
    public string data_error { get; set; }
    public string user_center { get; set; }
    public string logout { get; set; }
    public string has_new_version { get; set; }
    ///////////////////////////修改昵称信息////////////////////
    public string error_same_name { get; set; }
    public string error_illegal_name { get; set; }
    public string error_empty_name { get; set; }
    //===================usercenter end===================
}
