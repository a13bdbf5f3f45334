#pragma warning disable 1591

namespace Renvevik.App.Droid
{
	public partial class Resource
	{
		
		public partial class Drawable
		{
			
			// aapt resource value: 2131165184
			public const int notification_icon = 2131165184;
			
			// aapt resource value: 2131165185
			public const int notification_icon_lollipop = 2131165185;
			
			// aapt resource value: 2131165186
			public const int blue_rounded = 2131165186;
			
			// aapt resource value: 2131165187
			public const int ic_call = 2131165187;
			
			// aapt resource value: 2131165188
			public const int ic_campaign_FILL0_wght200_GRAD0_opsz24 = 2131165188;
			
			// aapt resource value: 2131165189
			public const int ic_cancel_FILL0_wght200_GRAD0_opsz24 = 2131165189;
			
			// aapt resource value: 2131165190
			public const int ic_check_circle_FILL0_wght200_GRAD0_opsz24 = 2131165190;
			
			// aapt resource value: 2131165191
			public const int ic_check_circle_white_18dp = 2131165191;
			
			// aapt resource value: 2131165192
			public const int ic_date = 2131165192;
			
			// aapt resource value: 2131165193
			public const int ic_delete = 2131165193;
			
			// aapt resource value: 2131165194
			public const int ic_delete_black = 2131165194;
			
			// aapt resource value: 2131165195
			public const int ic_delete_white_18dp = 2131165195;
			
			// aapt resource value: 2131165196
			public const int ic_docs_FILL0_wght200_GRAD0_opsz24 = 2131165196;
			
			// aapt resource value: 2131165197
			public const int ic_drop_down_box = 2131165197;
			
			// aapt resource value: 2131165198
			public const int ic_event = 2131165198;
			
			// aapt resource value: 2131165199
			public const int ic_event_cancelled = 2131165199;
			
			// aapt resource value: 2131165200
			public const int ic_event_confirmed = 2131165200;
			
			// aapt resource value: 2131165201
			public const int ic_fanbase = 2131165201;
			
			// aapt resource value: 2131165202
			public const int ic_file = 2131165202;
			
			// aapt resource value: 2131165203
			public const int ic_fingerz3 = 2131165203;
			
			// aapt resource value: 2131165204
			public const int ic_fingerz3_n = 2131165204;
			
			// aapt resource value: 2131165205
			public const int ic_hotel_FILL0_wght200_GRAD0_opsz24 = 2131165205;
			
			// aapt resource value: 2131165206
			public const int ic_hourglass_FILL0_wght200_GRAD0_opsz24 = 2131165206;
			
			// aapt resource value: 2131165207
			public const int ic_image = 2131165207;
			
			// aapt resource value: 2131165208
			public const int ic_instrument_FILL0_wght200_GRAD0_opsz24 = 2131165208;
			
			// aapt resource value: 2131165209
			public const int ic_library_music_FILL0_wght200_GRAD0_opsz24 = 2131165209;
			
			// aapt resource value: 2131165210
			public const int ic_mail = 2131165210;
			
			// aapt resource value: 2131165211
			public const int ic_microphone_FILL0_wght200_GRAD0_opsz24 = 2131165211;
			
			// aapt resource value: 2131165212
			public const int ic_money = 2131165212;
			
			// aapt resource value: 2131165213
			public const int ic_money_bill_wave_FILL0_wght200_GRAD0_opsz24 = 2131165213;
			
			// aapt resource value: 2131165214
			public const int ic_pause_circle_FILL0_wght200_GRAD0_opsz24 = 2131165214;
			
			// aapt resource value: 2131165215
			public const int ic_person_celebrate_FILL0_wght200_GRAD0_opsz24 = 2131165215;
			
			// aapt resource value: 2131165216
			public const int ic_play_circle_FILL0_wght200_GRAD0_opsz24 = 2131165216;
			
			// aapt resource value: 2131165217
			public const int ic_record = 2131165217;
			
			// aapt resource value: 2131165218
			public const int ic_request_quote_FILL0_wght200_GRAD0_opsz24 = 2131165218;
			
			// aapt resource value: 2131165219
			public const int ic_storefront_FILL0_wght200_GRAD0_opsz24 = 2131165219;
			
			// aapt resource value: 2131165220
			public const int ic_studio_rentals_FILL0_wght200_GRAD0_opsz24 = 2131165220;
			
			// aapt resource value: 2131165221
			public const int ic_vinyl = 2131165221;
			
			// aapt resource value: 2131165222
			public const int ic_wallet_FILL0_wght200_GRAD0_opsz24 = 2131165222;
			
			// aapt resource value: 2131165223
			public const int icon_checkmark = 2131165223;
			
			// aapt resource value: 2131165224
			public const int icon_complete = 2131165224;
			
			// aapt resource value: 2131165225
			public const int icons_delete = 2131165225;
			
			// aapt resource value: 2131165226
			public const int panel_background_stroked = 2131165226;
			
			// aapt resource value: 2131165227
			public const int pink_rounded = 2131165227;
			
			// aapt resource value: 2131165228
			public const int round_line_black = 2131165228;
			
			// aapt resource value: 2131165229
			public const int round_line_green = 2131165229;
			
			// aapt resource value: 2131165230
			public const int round_not_selected = 2131165230;
			
			// aapt resource value: 2131165231
			public const int round_selected = 2131165231;
			
			// aapt resource value: 2131165232
			public const int shape_rounded_bg_action = 2131165232;
			
			// aapt resource value: 2131165233
			public const int shape_rounded_bg_disabled = 2131165233;
			
			// aapt resource value: 2131165234
			public const int tab_finance = 2131165234;
			
			// aapt resource value: 2131165235
			public const int tab_finance_active = 2131165235;
			
			// aapt resource value: 2131165236
			public const int tab_goal = 2131165236;
			
			// aapt resource value: 2131165237
			public const int tab_goal_active = 2131165237;
			
			// aapt resource value: 2131165238
			public const int tab_home = 2131165238;
			
			// aapt resource value: 2131165239
			public const int tab_home_active = 2131165239;
			
			// aapt resource value: 2131165240
			public const int tab_project = 2131165240;
			
			// aapt resource value: 2131165241
			public const int tab_project_active = 2131165241;
			
			// aapt resource value: 2131165242
			public const int tab_schedule = 2131165242;
			
			// aapt resource value: 2131165243
			public const int tab_schedule_active = 2131165243;
			
			// aapt resource value: 2131165244
			public const int tab_social = 2131165244;
			
			// aapt resource value: 2131165245
			public const int tab_social_active = 2131165245;
			
			// aapt resource value: 2131165246
			public const int tab_vault = 2131165246;
			
			// aapt resource value: 2131165247
			public const int tab_vault_active = 2131165247;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
	}
}
#pragma warning restore 1591
