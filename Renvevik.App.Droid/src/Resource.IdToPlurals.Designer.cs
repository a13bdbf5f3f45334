#pragma warning disable 1591

namespace Renvevik.App.Droid {
	
	
	public partial class Resource {
		
		public partial class Id {
			
			// aapt resource value: 2131230720
			public const int layoutFormsFragment = 2131230720;
			
			// aapt resource value: 2131230721
			public const int messageText = 2131230721;
			
			// aapt resource value: 2131230722
			public const int EventItemLayout = 2131230722;
			
			// aapt resource value: 2131230723
			public const int EventsLayout = 2131230723;
			
			// aapt resource value: 2131230724
			public const int EventsPaddingView = 2131230724;
			
			// aapt resource value: 2131230725
			public const int RecyclerViewEvents = 2131230725;
			
			// aapt resource value: 2131230726
			public const int RecyclerViewItems = 2131230726;
			
			// aapt resource value: 2131230727
			public const int RecyclerViewTimeline = 2131230727;
			
			// aapt resource value: 2131230728
			public const int RecyclerViewTypes = 2131230728;
			
			// aapt resource value: 2131230729
			public const int RecyclerView_Tasks = 2131230729;
			
			// aapt resource value: 2131230730
			public const int TaskAdd = 2131230730;
			
			// aapt resource value: 2131230731
			public const int TaskFilter = 2131230731;
			
			// aapt resource value: 2131230732
			public const int Textview_Title = 2131230732;
			
			// aapt resource value: 2131230733
			public const int action_add = 2131230733;
			
			// aapt resource value: 2131230734
			public const int action_export = 2131230734;
			
			// aapt resource value: 2131230735
			public const int action_filter = 2131230735;
			
			// aapt resource value: 2131230736
			public const int addEventType = 2131230736;
			
			// aapt resource value: 2131230737
			public const int add_project_button = 2131230737;
			
			// aapt resource value: 2131230738
			public const int address = 2131230738;
			
			// aapt resource value: 2131230739
			public const int btnAppleLogin = 2131230739;
			
			// aapt resource value: 2131230740
			public const int btnAppleSignup = 2131230740;
			
			// aapt resource value: 2131230741
			public const int btnCSV = 2131230741;
			
			// aapt resource value: 2131230742
			public const int btnCodeName1 = 2131230742;
			
			// aapt resource value: 2131230743
			public const int btnCodeName2 = 2131230743;
			
			// aapt resource value: 2131230744
			public const int btnExcel = 2131230744;
			
			// aapt resource value: 2131230745
			public const int btnFacebookLogin = 2131230745;
			
			// aapt resource value: 2131230746
			public const int btnFacebookSignup = 2131230746;
			
			// aapt resource value: 2131230747
			public const int btnGoing = 2131230747;
			
			// aapt resource value: 2131230748
			public const int btnNotGoing = 2131230748;
			
			// aapt resource value: 2131230749
			public const int btnPDF = 2131230749;
			
			// aapt resource value: 2131230750
			public const int btnTwitterLogin = 2131230750;
			
			// aapt resource value: 2131230751
			public const int btnTwitterSignup = 2131230751;
			
			// aapt resource value: 2131230752
			public const int btnType = 2131230752;
			
			// aapt resource value: 2131230753
			public const int completeNoteLayout = 2131230753;
			
			// aapt resource value: 2131230754
			public const int container = 2131230754;
			
			// aapt resource value: 2131230755
			public const int content_frame = 2131230755;
			
			// aapt resource value: 2131230756
			public const int dashboard_add = 2131230756;
			
			// aapt resource value: 2131230757
			public const int dashbord_profile = 2131230757;
			
			// aapt resource value: 2131230758
			public const int drawer_layout = 2131230758;
			
			// aapt resource value: 2131230759
			public const int editTextEmail = 2131230759;
			
			// aapt resource value: 2131230760
			public const int editTextPassword = 2131230760;
			
			// aapt resource value: 2131230761
			public const int externalLoginMainLayout = 2131230761;
			
			// aapt resource value: 2131230762
			public const int goalPieChart = 2131230762;
			
			// aapt resource value: 2131230763
			public const int iconImageView = 2131230763;
			
			// aapt resource value: 2131230764
			public const int image = 2131230764;
			
			// aapt resource value: 2131230765
			public const int imageViewAttending = 2131230765;
			
			// aapt resource value: 2131230766
			public const int imageViewNoAttending = 2131230766;
			
			// aapt resource value: 2131230767
			public const int layout = 2131230767;
			
			// aapt resource value: 2131230768
			public const int layout_dots = 2131230768;
			
			// aapt resource value: 2131230769
			public const int location = 2131230769;
			
			// aapt resource value: 2131230770
			public const int logo = 2131230770;
			
			// aapt resource value: 2131230771
			public const int lview = 2131230771;
			
			// aapt resource value: 2131230772
			public const int mainLayout = 2131230772;
			
			// aapt resource value: 2131230773
			public const int mainToolbar = 2131230773;
			
			// aapt resource value: 2131230774
			public const int main_content = 2131230774;
			
			// aapt resource value: 2131230775
			public const int map = 2131230775;
			
			// aapt resource value: 2131230776
			public const int menu_add = 2131230776;
			
			// aapt resource value: 2131230777
			public const int menu_edit_profile = 2131230777;
			
			// aapt resource value: 2131230778
			public const int menu_list = 2131230778;
			
			// aapt resource value: 2131230779
			public const int menu_tag = 2131230779;
			
			// aapt resource value: 2131230780
			public const int menu_text = 2131230780;
			
			// aapt resource value: 2131230781
			public const int pager = 2131230781;
			
			// aapt resource value: 2131230782
			public const int pieChartArrow = 2131230782;
			
			// aapt resource value: 2131230783
			public const int pieChartImg = 2131230783;
			
			// aapt resource value: 2131230784
			public const int progress = 2131230784;
			
			// aapt resource value: 2131230785
			public const int progressBar = 2131230785;
			
			// aapt resource value: 2131230786
			public const int recyclerView = 2131230786;
			
			// aapt resource value: 2131230787
			public const int recyclerViewNotes = 2131230787;
			
			// aapt resource value: 2131230788
			public const int recyclerViewTypes = 2131230788;
			
			// aapt resource value: 2131230789
			public const int refreshLayout = 2131230789;
			
			// aapt resource value: 2131230790
			public const int selectableLayout = 2131230790;
			
			// aapt resource value: 2131230791
			public const int spacerView = 2131230791;
			
			// aapt resource value: 2131230792
			public const int spinner = 2131230792;
			
			// aapt resource value: 2131230793
			public const int swipeRefresh = 2131230793;
			
			// aapt resource value: 2131230794
			public const int swipe_refresh_layout = 2131230794;
			
			// aapt resource value: 2131230795
			public const int swiperefreshlayout = 2131230795;
			
			// aapt resource value: 2131230796
			public const int tabIcon = 2131230796;
			
			// aapt resource value: 2131230797
			public const int tabLayout = 2131230797;
			
			// aapt resource value: 2131230798
			public const int tabs = 2131230798;
			
			// aapt resource value: 2131230799
			public const int textTab = 2131230799;
			
			// aapt resource value: 2131230800
			public const int textView = 2131230800;
			
			// aapt resource value: 2131230801
			public const int textViewEvent = 2131230801;
			
			// aapt resource value: 2131230802
			public const int textView_tab_header = 2131230802;
			
			// aapt resource value: 2131230803
			public const int textview_header = 2131230803;
			
			// aapt resource value: 2131230804
			public const int titleTextView = 2131230804;
			
			// aapt resource value: 2131230805
			public const int titleTv = 2131230805;
			
			// aapt resource value: 2131230806
			public const int truckType = 2131230806;
			
			// aapt resource value: 2131230807
			public const int txtHeader = 2131230807;
			
			// aapt resource value: 2131230808
			public const int txtInvitationCode1 = 2131230808;
			
			// aapt resource value: 2131230809
			public const int txtInvitationCode2 = 2131230809;
			
			// aapt resource value: 2131230810
			public const int txtInvitationCode3 = 2131230810;
			
			// aapt resource value: 2131230811
			public const int txtInvitationCode4 = 2131230811;
			
			// aapt resource value: 2131230812
			public const int txtInvitationCode5 = 2131230812;
			
			// aapt resource value: 2131230813
			public const int txtInvitationCode6 = 2131230813;
			
			// aapt resource value: 2131230814
			public const int txtTab = 2131230814;
			
			// aapt resource value: 2131230815
			public const int txtToDo = 2131230815;
			
			// aapt resource value: 2131230816
			public const int txtType = 2131230816;
			
			// aapt resource value: 2131230817
			public const int viewPager = 2131230817;
			
			// aapt resource value: 2131230818
			public const int viewpager = 2131230818;
			
			// aapt resource value: 2131230819
			public const int webView = 2131230819;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Integer {
			
			// aapt resource value: 2131296256
			public const int abc_config_activityDefaultDur = 2131296256;
			
			// aapt resource value: 2131296257
			public const int abc_config_activityShortDur = 2131296257;
			
			// aapt resource value: 2131296258
			public const int app_bar_elevation_anim_duration = 2131296258;
			
			// aapt resource value: 2131296259
			public const int bottom_sheet_slide_duration = 2131296259;
			
			// aapt resource value: 2131296260
			public const int cancel_button_image_alpha = 2131296260;
			
			// aapt resource value: 2131296261
			public const int config_navAnimTime = 2131296261;
			
			// aapt resource value: 2131296262
			public const int config_tooltipAnimTime = 2131296262;
			
			// aapt resource value: 2131296263
			public const int design_snackbar_text_max_lines = 2131296263;
			
			// aapt resource value: 2131296264
			public const int design_tab_indicator_anim_duration_ms = 2131296264;
			
			// aapt resource value: 2131296265
			public const int google_play_services_version = 2131296265;
			
			// aapt resource value: 2131296266
			public const int hide_password_duration = 2131296266;
			
			// aapt resource value: 2131296267
			public const int material_motion_duration_long_1 = 2131296267;
			
			// aapt resource value: 2131296268
			public const int material_motion_duration_long_2 = 2131296268;
			
			// aapt resource value: 2131296269
			public const int material_motion_duration_medium_1 = 2131296269;
			
			// aapt resource value: 2131296270
			public const int material_motion_duration_medium_2 = 2131296270;
			
			// aapt resource value: 2131296271
			public const int material_motion_duration_short_1 = 2131296271;
			
			// aapt resource value: 2131296272
			public const int material_motion_duration_short_2 = 2131296272;
			
			// aapt resource value: 2131296273
			public const int material_motion_path = 2131296273;
			
			// aapt resource value: 2131296274
			public const int mr_cast_volume_slider_layout_animation_duration_ms = 2131296274;
			
			// aapt resource value: 2131296275
			public const int mr_controller_volume_group_list_animation_duration_ms = 2131296275;
			
			// aapt resource value: 2131296276
			public const int mr_controller_volume_group_list_fade_in_duration_ms = 2131296276;
			
			// aapt resource value: 2131296277
			public const int mr_controller_volume_group_list_fade_out_duration_ms = 2131296277;
			
			// aapt resource value: 2131296278
			public const int mr_update_routes_delay_ms = 2131296278;
			
			// aapt resource value: 2131296279
			public const int mtrl_badge_max_character_count = 2131296279;
			
			// aapt resource value: 2131296280
			public const int mtrl_btn_anim_delay_ms = 2131296280;
			
			// aapt resource value: 2131296281
			public const int mtrl_btn_anim_duration_ms = 2131296281;
			
			// aapt resource value: 2131296282
			public const int mtrl_calendar_header_orientation = 2131296282;
			
			// aapt resource value: 2131296283
			public const int mtrl_calendar_selection_text_lines = 2131296283;
			
			// aapt resource value: 2131296284
			public const int mtrl_calendar_year_selector_span = 2131296284;
			
			// aapt resource value: 2131296285
			public const int mtrl_card_anim_delay_ms = 2131296285;
			
			// aapt resource value: 2131296286
			public const int mtrl_card_anim_duration_ms = 2131296286;
			
			// aapt resource value: 2131296287
			public const int mtrl_chip_anim_duration = 2131296287;
			
			// aapt resource value: 2131296288
			public const int mtrl_tab_indicator_anim_duration_ms = 2131296288;
			
			// aapt resource value: 2131296289
			public const int show_password_duration = 2131296289;
			
			// aapt resource value: 2131296290
			public const int status_bar_notification_info_maxnum = 2131296290;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public partial class Interpolator {
			
			// aapt resource value: 2131361792
			public const int btn_checkbox_checked_mtrl_animation_interpolator_0 = 2131361792;
			
			// aapt resource value: 2131361793
			public const int btn_checkbox_checked_mtrl_animation_interpolator_1 = 2131361793;
			
			// aapt resource value: 2131361794
			public const int btn_checkbox_unchecked_mtrl_animation_interpolator_0 = 2131361794;
			
			// aapt resource value: 2131361795
			public const int btn_checkbox_unchecked_mtrl_animation_interpolator_1 = 2131361795;
			
			// aapt resource value: 2131361796
			public const int btn_radio_to_off_mtrl_animation_interpolator_0 = 2131361796;
			
			// aapt resource value: 2131361797
			public const int btn_radio_to_on_mtrl_animation_interpolator_0 = 2131361797;
			
			// aapt resource value: 2131361798
			public const int fast_out_slow_in = 2131361798;
			
			// aapt resource value: 2131361799
			public const int mr_fast_out_slow_in = 2131361799;
			
			// aapt resource value: 2131361800
			public const int mr_linear_out_slow_in = 2131361800;
			
			// aapt resource value: 2131361801
			public const int mtrl_fast_out_linear_in = 2131361801;
			
			// aapt resource value: 2131361802
			public const int mtrl_fast_out_slow_in = 2131361802;
			
			// aapt resource value: 2131361803
			public const int mtrl_linear = 2131361803;
			
			// aapt resource value: 2131361804
			public const int mtrl_linear_out_slow_in = 2131361804;
			
			static Interpolator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 2131427328
			public const int abc_action_bar_title_item = 2131427328;
			
			// aapt resource value: 2131427329
			public const int abc_action_bar_up_container = 2131427329;
			
			// aapt resource value: 2131427330
			public const int abc_action_menu_item_layout = 2131427330;
			
			// aapt resource value: 2131427331
			public const int abc_action_menu_layout = 2131427331;
			
			// aapt resource value: 2131427332
			public const int abc_action_mode_bar = 2131427332;
			
			// aapt resource value: 2131427333
			public const int abc_action_mode_close_item_material = 2131427333;
			
			// aapt resource value: 2131427334
			public const int abc_activity_chooser_view = 2131427334;
			
			// aapt resource value: 2131427335
			public const int abc_activity_chooser_view_list_item = 2131427335;
			
			// aapt resource value: 2131427336
			public const int abc_alert_dialog_button_bar_material = 2131427336;
			
			// aapt resource value: 2131427337
			public const int abc_alert_dialog_material = 2131427337;
			
			// aapt resource value: 2131427338
			public const int abc_alert_dialog_title_material = 2131427338;
			
			// aapt resource value: 2131427339
			public const int abc_cascading_menu_item_layout = 2131427339;
			
			// aapt resource value: 2131427340
			public const int abc_dialog_title_material = 2131427340;
			
			// aapt resource value: 2131427341
			public const int abc_expanded_menu_layout = 2131427341;
			
			// aapt resource value: 2131427342
			public const int abc_list_menu_item_checkbox = 2131427342;
			
			// aapt resource value: 2131427343
			public const int abc_list_menu_item_icon = 2131427343;
			
			// aapt resource value: 2131427344
			public const int abc_list_menu_item_layout = 2131427344;
			
			// aapt resource value: 2131427345
			public const int abc_list_menu_item_radio = 2131427345;
			
			// aapt resource value: 2131427346
			public const int abc_popup_menu_header_item_layout = 2131427346;
			
			// aapt resource value: 2131427347
			public const int abc_popup_menu_item_layout = 2131427347;
			
			// aapt resource value: 2131427348
			public const int abc_screen_content_include = 2131427348;
			
			// aapt resource value: 2131427349
			public const int abc_screen_simple = 2131427349;
			
			// aapt resource value: 2131427350
			public const int abc_screen_simple_overlay_action_mode = 2131427350;
			
			// aapt resource value: 2131427351
			public const int abc_screen_toolbar = 2131427351;
			
			// aapt resource value: 2131427352
			public const int abc_search_dropdown_item_icons_2line = 2131427352;
			
			// aapt resource value: 2131427353
			public const int abc_search_view = 2131427353;
			
			// aapt resource value: 2131427354
			public const int abc_select_dialog_material = 2131427354;
			
			// aapt resource value: 2131427355
			public const int abc_tooltip = 2131427355;
			
			// aapt resource value: 2131427356
			public const int AddEventView = 2131427356;
			
			// aapt resource value: 2131427357
			public const int AddFinanceItemView = 2131427357;
			
			// aapt resource value: 2131427358
			public const int AddGoalView = 2131427358;
			
			// aapt resource value: 2131427359
			public const int AddTaskView = 2131427359;
			
			// aapt resource value: 2131427360
			public const int AddVaultItemAudioView = 2131427360;
			
			// aapt resource value: 2131427361
			public const int AddVaultItemFileView = 2131427361;
			
			// aapt resource value: 2131427362
			public const int AddVaultItemNoteView = 2131427362;
			
			// aapt resource value: 2131427363
			public const int AddVaultItemPhotoView = 2131427363;
			
			// aapt resource value: 2131427364
			public const int AlertLoginView = 2131427364;
			
			// aapt resource value: 2131427365
			public const int AlertLogoutNotificationsView = 2131427365;
			
			// aapt resource value: 2131427366
			public const int AlertView = 2131427366;
			
			// aapt resource value: 2131427367
			public const int BottomTabLayout = 2131427367;
			
			// aapt resource value: 2131427368
			public const int browser_actions_context_menu_page = 2131427368;
			
			// aapt resource value: 2131427369
			public const int browser_actions_context_menu_row = 2131427369;
			
			// aapt resource value: 2131427370
			public const int CameraFragment = 2131427370;
			
			// aapt resource value: 2131427371
			public const int CheckAccountView = 2131427371;
			
			// aapt resource value: 2131427384
			public const int CompleteNoteView = 2131427384;
			
			// aapt resource value: 2131427372
			public const int com_facebook_activity_layout = 2131427372;
			
			// aapt resource value: 2131427373
			public const int com_facebook_device_auth_dialog_fragment = 2131427373;
			
			// aapt resource value: 2131427374
			public const int com_facebook_login_fragment = 2131427374;
			
			// aapt resource value: 2131427375
			public const int com_facebook_smart_device_dialog_fragment = 2131427375;
			
			// aapt resource value: 2131427376
			public const int com_facebook_tooltip_bubble = 2131427376;
			
			// aapt resource value: 2131427377
			public const int com_mixpanel_android_activity_notification_full = 2131427377;
			
			// aapt resource value: 2131427378
			public const int com_mixpanel_android_activity_notification_mini = 2131427378;
			
			// aapt resource value: 2131427379
			public const int com_mixpanel_android_activity_survey = 2131427379;
			
			// aapt resource value: 2131427380
			public const int com_mixpanel_android_first_choice_answer = 2131427380;
			
			// aapt resource value: 2131427381
			public const int com_mixpanel_android_last_choice_answer = 2131427381;
			
			// aapt resource value: 2131427382
			public const int com_mixpanel_android_middle_choice_answer = 2131427382;
			
			// aapt resource value: 2131427383
			public const int com_mixpanel_android_question_card = 2131427383;
			
			// aapt resource value: 2131427385
			public const int CurrencyListViewRow = 2131427385;
			
			// aapt resource value: 2131427389
			public const int CustomActionBar = 2131427389;
			
			// aapt resource value: 2131427386
			public const int custom_dialog = 2131427386;
			
			// aapt resource value: 2131427387
			public const int custom_tab = 2131427387;
			
			// aapt resource value: 2131427388
			public const int custom_tab_image = 2131427388;
			
			// aapt resource value: 2131427390
			public const int DashboardAddListViewRow = 2131427390;
			
			// aapt resource value: 2131427391
			public const int DashboardAddView = 2131427391;
			
			// aapt resource value: 2131427392
			public const int DashboardEventListItem = 2131427392;
			
			// aapt resource value: 2131427393
			public const int DashboardGoalListItem = 2131427393;
			
			// aapt resource value: 2131427394
			public const int DashboardTaskListViewRow = 2131427394;
			
			// aapt resource value: 2131427395
			public const int DashboardView = 2131427395;
			
			// aapt resource value: 2131427396
			public const int design_bottom_navigation_item = 2131427396;
			
			// aapt resource value: 2131427397
			public const int design_bottom_sheet_dialog = 2131427397;
			
			// aapt resource value: 2131427398
			public const int design_layout_snackbar = 2131427398;
			
			// aapt resource value: 2131427399
			public const int design_layout_snackbar_include = 2131427399;
			
			// aapt resource value: 2131427400
			public const int design_layout_tab_icon = 2131427400;
			
			// aapt resource value: 2131427401
			public const int design_layout_tab_text = 2131427401;
			
			// aapt resource value: 2131427402
			public const int design_menu_item_action_area = 2131427402;
			
			// aapt resource value: 2131427403
			public const int design_navigation_item = 2131427403;
			
			// aapt resource value: 2131427404
			public const int design_navigation_item_header = 2131427404;
			
			// aapt resource value: 2131427405
			public const int design_navigation_item_separator = 2131427405;
			
			// aapt resource value: 2131427406
			public const int design_navigation_item_subheader = 2131427406;
			
			// aapt resource value: 2131427407
			public const int design_navigation_menu = 2131427407;
			
			// aapt resource value: 2131427408
			public const int design_navigation_menu_item = 2131427408;
			
			// aapt resource value: 2131427409
			public const int design_text_input_end_icon = 2131427409;
			
			// aapt resource value: 2131427410
			public const int design_text_input_start_icon = 2131427410;
			
			// aapt resource value: 2131427411
			public const int DialogAddBudgetView = 2131427411;
			
			// aapt resource value: 2131427412
			public const int DialogAddVaultItemAudioView = 2131427412;
			
			// aapt resource value: 2131427413
			public const int DialogInvitationCodeView = 2131427413;
			
			// aapt resource value: 2131427414
			public const int DialogPricingView = 2131427414;
			
			// aapt resource value: 2131427415
			public const int DialogSelectItemView = 2131427415;
			
			// aapt resource value: 2131427416
			public const int DisplayImageView = 2131427416;
			
			// aapt resource value: 2131427417
			public const int DisplayPDFView = 2131427417;
			
			// aapt resource value: 2131427418
			public const int EventsListViewHeader = 2131427418;
			
			// aapt resource value: 2131427419
			public const int EventsListViewRow = 2131427419;
			
			// aapt resource value: 2131427420
			public const int EventTypeListItem = 2131427420;
			
			// aapt resource value: 2131427421
			public const int EventView = 2131427421;
			
			// aapt resource value: 2131427422
			public const int expand_button = 2131427422;
			
			// aapt resource value: 2131427423
			public const int ExportFinanceView = 2131427423;
			
			// aapt resource value: 2131427424
			public const int FallbackTabbarDoNotUse = 2131427424;
			
			// aapt resource value: 2131427425
			public const int FallbackToolbarDoNotUse = 2131427425;
			
			// aapt resource value: 2131427426
			public const int FilterListViewRow = 2131427426;
			
			// aapt resource value: 2131427427
			public const int FilterSpinnerItemListViewRow = 2131427427;
			
			// aapt resource value: 2131427428
			public const int FilterSpinnerListViewRow = 2131427428;
			
			// aapt resource value: 2131427429
			public const int FinanceAddBudgetTypeListViewItemRow = 2131427429;
			
			// aapt resource value: 2131427430
			public const int FinanceAddBudgetTypeListViewRow = 2131427430;
			
			// aapt resource value: 2131427431
			public const int FinanceBudgetItemListViewRow = 2131427431;
			
			// aapt resource value: 2131427432
			public const int FinanceBudgetView = 2131427432;
			
			// aapt resource value: 2131427433
			public const int FinanceItemListViewRow = 2131427433;
			
			// aapt resource value: 2131427434
			public const int FinanceItemTypeListViewItemRow = 2131427434;
			
			// aapt resource value: 2131427435
			public const int FinanceItemTypeListViewRow = 2131427435;
			
			// aapt resource value: 2131427436
			public const int FinanceItemView = 2131427436;
			
			// aapt resource value: 2131427437
			public const int FinanceOverviewView = 2131427437;
			
			// aapt resource value: 2131427438
			public const int FinanceView = 2131427438;
			
			// aapt resource value: 2131427439
			public const int FlyoutContent = 2131427439;
			
			// aapt resource value: 2131427440
			public const int ForgotPasswordView = 2131427440;
			
			// aapt resource value: 2131427441
			public const int FormsActivityView = 2131427441;
			
			// aapt resource value: 2131427442
			public const int GoalsListViewRow = 2131427442;
			
			// aapt resource value: 2131427443
			public const int GoalsTabView = 2131427443;
			
			// aapt resource value: 2131427444
			public const int GoalsView = 2131427444;
			
			// aapt resource value: 2131427445
			public const int GoalTypeListViewDropDownRow = 2131427445;
			
			// aapt resource value: 2131427446
			public const int GoalTypeListViewRow = 2131427446;
			
			// aapt resource value: 2131427447
			public const int HomeView = 2131427447;
			
			// aapt resource value: 2131427448
			public const int image_frame = 2131427448;
			
			// aapt resource value: 2131427449
			public const int InspirationView = 2131427449;
			
			// aapt resource value: 2131427450
			public const int IntroView = 2131427450;
			
			// aapt resource value: 2131427451
			public const int item_menu = 2131427451;
			
			// aapt resource value: 2131427452
			public const int ListViewDropDownRow = 2131427452;
			
			// aapt resource value: 2131427453
			public const int ListViewRow = 2131427453;
			
			// aapt resource value: 2131427454
			public const int loading = 2131427454;
			
			// aapt resource value: 2131427455
			public const int loadingimage = 2131427455;
			
			// aapt resource value: 2131427456
			public const int loadingprogress = 2131427456;
			
			// aapt resource value: 2131427457
			public const int LoginView = 2131427457;
			
			// aapt resource value: 2131427458
			public const int material_chip_input_combo = 2131427458;
			
			// aapt resource value: 2131427463
			public const int material_clockface_textview = 2131427463;
			
			// aapt resource value: 2131427464
			public const int material_clockface_view = 2131427464;
			
			// aapt resource value: 2131427459
			public const int material_clock_display = 2131427459;
			
			// aapt resource value: 2131427460
			public const int material_clock_display_divider = 2131427460;
			
			// aapt resource value: 2131427461
			public const int material_clock_period_toggle = 2131427461;
			
			// aapt resource value: 2131427462
			public const int material_clock_period_toggle_land = 2131427462;
			
			// aapt resource value: 2131427465
			public const int material_radial_view_group = 2131427465;
			
			// aapt resource value: 2131427466
			public const int material_textinput_timepicker = 2131427466;
			
			// aapt resource value: 2131427469
			public const int material_timepicker = 2131427469;
			
			// aapt resource value: 2131427470
			public const int material_timepicker_dialog = 2131427470;
			
			// aapt resource value: 2131427471
			public const int material_timepicker_textinput_display = 2131427471;
			
			// aapt resource value: 2131427467
			public const int material_time_chip = 2131427467;
			
			// aapt resource value: 2131427468
			public const int material_time_input = 2131427468;
			
			// aapt resource value: 2131427472
			public const int MemberListViewRow = 2131427472;
			
			// aapt resource value: 2131427473
			public const int MembersView = 2131427473;
			
			// aapt resource value: 2131427474
			public const int MenuView = 2131427474;
			
			// aapt resource value: 2131427475
			public const int messenger_button_send_blue_large = 2131427475;
			
			// aapt resource value: 2131427476
			public const int messenger_button_send_blue_round = 2131427476;
			
			// aapt resource value: 2131427477
			public const int messenger_button_send_blue_small = 2131427477;
			
			// aapt resource value: 2131427478
			public const int messenger_button_send_white_large = 2131427478;
			
			// aapt resource value: 2131427479
			public const int messenger_button_send_white_round = 2131427479;
			
			// aapt resource value: 2131427480
			public const int messenger_button_send_white_small = 2131427480;
			
			// aapt resource value: 2131427481
			public const int mr_cast_dialog = 2131427481;
			
			// aapt resource value: 2131427482
			public const int mr_cast_group_item = 2131427482;
			
			// aapt resource value: 2131427483
			public const int mr_cast_group_volume_item = 2131427483;
			
			// aapt resource value: 2131427484
			public const int mr_cast_header_item = 2131427484;
			
			// aapt resource value: 2131427485
			public const int mr_cast_media_metadata = 2131427485;
			
			// aapt resource value: 2131427486
			public const int mr_cast_route_item = 2131427486;
			
			// aapt resource value: 2131427487
			public const int mr_chooser_dialog = 2131427487;
			
			// aapt resource value: 2131427488
			public const int mr_chooser_list_item = 2131427488;
			
			// aapt resource value: 2131427489
			public const int mr_controller_material_dialog_b = 2131427489;
			
			// aapt resource value: 2131427490
			public const int mr_controller_volume_item = 2131427490;
			
			// aapt resource value: 2131427491
			public const int mr_picker_dialog = 2131427491;
			
			// aapt resource value: 2131427492
			public const int mr_picker_header_item = 2131427492;
			
			// aapt resource value: 2131427493
			public const int mr_picker_route_item = 2131427493;
			
			// aapt resource value: 2131427494
			public const int mr_playback_control = 2131427494;
			
			// aapt resource value: 2131427495
			public const int mr_volume_control = 2131427495;
			
			// aapt resource value: 2131427496
			public const int mtrl_alert_dialog = 2131427496;
			
			// aapt resource value: 2131427497
			public const int mtrl_alert_dialog_actions = 2131427497;
			
			// aapt resource value: 2131427498
			public const int mtrl_alert_dialog_title = 2131427498;
			
			// aapt resource value: 2131427499
			public const int mtrl_alert_select_dialog_item = 2131427499;
			
			// aapt resource value: 2131427500
			public const int mtrl_alert_select_dialog_multichoice = 2131427500;
			
			// aapt resource value: 2131427501
			public const int mtrl_alert_select_dialog_singlechoice = 2131427501;
			
			// aapt resource value: 2131427502
			public const int mtrl_calendar_day = 2131427502;
			
			// aapt resource value: 2131427504
			public const int mtrl_calendar_days_of_week = 2131427504;
			
			// aapt resource value: 2131427503
			public const int mtrl_calendar_day_of_week = 2131427503;
			
			// aapt resource value: 2131427505
			public const int mtrl_calendar_horizontal = 2131427505;
			
			// aapt resource value: 2131427506
			public const int mtrl_calendar_month = 2131427506;
			
			// aapt resource value: 2131427509
			public const int mtrl_calendar_months = 2131427509;
			
			// aapt resource value: 2131427507
			public const int mtrl_calendar_month_labeled = 2131427507;
			
			// aapt resource value: 2131427508
			public const int mtrl_calendar_month_navigation = 2131427508;
			
			// aapt resource value: 2131427510
			public const int mtrl_calendar_vertical = 2131427510;
			
			// aapt resource value: 2131427511
			public const int mtrl_calendar_year = 2131427511;
			
			// aapt resource value: 2131427512
			public const int mtrl_layout_snackbar = 2131427512;
			
			// aapt resource value: 2131427513
			public const int mtrl_layout_snackbar_include = 2131427513;
			
			// aapt resource value: 2131427514
			public const int mtrl_navigation_rail_item = 2131427514;
			
			// aapt resource value: 2131427515
			public const int mtrl_picker_actions = 2131427515;
			
			// aapt resource value: 2131427516
			public const int mtrl_picker_dialog = 2131427516;
			
			// aapt resource value: 2131427517
			public const int mtrl_picker_fullscreen = 2131427517;
			
			// aapt resource value: 2131427518
			public const int mtrl_picker_header_dialog = 2131427518;
			
			// aapt resource value: 2131427519
			public const int mtrl_picker_header_fullscreen = 2131427519;
			
			// aapt resource value: 2131427520
			public const int mtrl_picker_header_selection_text = 2131427520;
			
			// aapt resource value: 2131427521
			public const int mtrl_picker_header_title_text = 2131427521;
			
			// aapt resource value: 2131427522
			public const int mtrl_picker_header_toggle = 2131427522;
			
			// aapt resource value: 2131427523
			public const int mtrl_picker_text_input_date = 2131427523;
			
			// aapt resource value: 2131427524
			public const int mtrl_picker_text_input_date_range = 2131427524;
			
			// aapt resource value: 2131427525
			public const int NoteListViewRow = 2131427525;
			
			// aapt resource value: 2131427526
			public const int notification_action = 2131427526;
			
			// aapt resource value: 2131427527
			public const int notification_action_tombstone = 2131427527;
			
			// aapt resource value: 2131427528
			public const int notification_media_action = 2131427528;
			
			// aapt resource value: 2131427529
			public const int notification_media_cancel_action = 2131427529;
			
			// aapt resource value: 2131427530
			public const int notification_template_big_media = 2131427530;
			
			// aapt resource value: 2131427531
			public const int notification_template_big_media_custom = 2131427531;
			
			// aapt resource value: 2131427532
			public const int notification_template_big_media_narrow = 2131427532;
			
			// aapt resource value: 2131427533
			public const int notification_template_big_media_narrow_custom = 2131427533;
			
			// aapt resource value: 2131427534
			public const int notification_template_custom_big = 2131427534;
			
			// aapt resource value: 2131427535
			public const int notification_template_icon_group = 2131427535;
			
			// aapt resource value: 2131427536
			public const int notification_template_lines_media = 2131427536;
			
			// aapt resource value: 2131427537
			public const int notification_template_media = 2131427537;
			
			// aapt resource value: 2131427538
			public const int notification_template_media_custom = 2131427538;
			
			// aapt resource value: 2131427539
			public const int notification_template_part_chronometer = 2131427539;
			
			// aapt resource value: 2131427540
			public const int notification_template_part_time = 2131427540;
			
			// aapt resource value: 2131427541
			public const int PaymentView = 2131427541;
			
			// aapt resource value: 2131427542
			public const int places_autocomplete_activity = 2131427542;
			
			// aapt resource value: 2131427543
			public const int places_autocomplete_fragment = 2131427543;
			
			// aapt resource value: 2131427544
			public const int places_autocomplete_impl_error = 2131427544;
			
			// aapt resource value: 2131427545
			public const int places_autocomplete_impl_fragment_fullscreen = 2131427545;
			
			// aapt resource value: 2131427546
			public const int places_autocomplete_impl_fragment_overlay = 2131427546;
			
			// aapt resource value: 2131427547
			public const int places_autocomplete_impl_powered_by_google = 2131427547;
			
			// aapt resource value: 2131427548
			public const int places_autocomplete_impl_search_bar = 2131427548;
			
			// aapt resource value: 2131427549
			public const int places_autocomplete_prediction = 2131427549;
			
			// aapt resource value: 2131427550
			public const int preference = 2131427550;
			
			// aapt resource value: 2131427551
			public const int preference_category = 2131427551;
			
			// aapt resource value: 2131427552
			public const int preference_category_material = 2131427552;
			
			// aapt resource value: 2131427553
			public const int preference_dialog_edittext = 2131427553;
			
			// aapt resource value: 2131427554
			public const int preference_dropdown = 2131427554;
			
			// aapt resource value: 2131427555
			public const int preference_dropdown_material = 2131427555;
			
			// aapt resource value: 2131427556
			public const int preference_information = 2131427556;
			
			// aapt resource value: 2131427557
			public const int preference_information_material = 2131427557;
			
			// aapt resource value: 2131427558
			public const int preference_list_fragment = 2131427558;
			
			// aapt resource value: 2131427559
			public const int preference_material = 2131427559;
			
			// aapt resource value: 2131427560
			public const int preference_recyclerview = 2131427560;
			
			// aapt resource value: 2131427561
			public const int preference_widget_checkbox = 2131427561;
			
			// aapt resource value: 2131427562
			public const int preference_widget_seekbar = 2131427562;
			
			// aapt resource value: 2131427563
			public const int preference_widget_seekbar_material = 2131427563;
			
			// aapt resource value: 2131427564
			public const int preference_widget_switch = 2131427564;
			
			// aapt resource value: 2131427565
			public const int preference_widget_switch_compat = 2131427565;
			
			// aapt resource value: 2131427566
			public const int ProfileSetupView = 2131427566;
			
			// aapt resource value: 2131427567
			public const int RootLayout = 2131427567;
			
			// aapt resource value: 2131427568
			public const int ScheduleTabView = 2131427568;
			
			// aapt resource value: 2131427569
			public const int ScheduleView = 2131427569;
			
			// aapt resource value: 2131427573
			public const int SelectItemListViewRow = 2131427573;
			
			// aapt resource value: 2131427574
			public const int SelectVaultTagsView = 2131427574;
			
			// aapt resource value: 2131427570
			public const int select_dialog_item_material = 2131427570;
			
			// aapt resource value: 2131427571
			public const int select_dialog_multichoice_material = 2131427571;
			
			// aapt resource value: 2131427572
			public const int select_dialog_singlechoice_material = 2131427572;
			
			// aapt resource value: 2131427575
			public const int SettingsView = 2131427575;
			
			// aapt resource value: 2131427576
			public const int ShellContent = 2131427576;
			
			// aapt resource value: 2131427577
			public const int SignupView = 2131427577;
			
			// aapt resource value: 2131427578
			public const int SlideTextView = 2131427578;
			
			// aapt resource value: 2131427579
			public const int SplashScreen = 2131427579;
			
			// aapt resource value: 2131427580
			public const int support_simple_spinner_dropdown_item = 2131427580;
			
			// aapt resource value: 2131427581
			public const int Tabbar = 2131427581;
			
			// aapt resource value: 2131427582
			public const int TasksListViewRow = 2131427582;
			
			// aapt resource value: 2131427583
			public const int TasksTableFragment = 2131427583;
			
			// aapt resource value: 2131427584
			public const int TasksTabView = 2131427584;
			
			// aapt resource value: 2131427585
			public const int TasksView = 2131427585;
			
			// aapt resource value: 2131427586
			public const int TaskView = 2131427586;
			
			// aapt resource value: 2131427587
			public const int test_action_chip = 2131427587;
			
			// aapt resource value: 2131427588
			public const int test_chip_zero_corner_radius = 2131427588;
			
			// aapt resource value: 2131427589
			public const int test_design_checkbox = 2131427589;
			
			// aapt resource value: 2131427590
			public const int test_design_radiobutton = 2131427590;
			
			// aapt resource value: 2131427591
			public const int test_navigation_bar_item_layout = 2131427591;
			
			// aapt resource value: 2131427592
			public const int test_reflow_chipgroup = 2131427592;
			
			// aapt resource value: 2131427593
			public const int test_toolbar = 2131427593;
			
			// aapt resource value: 2131427594
			public const int test_toolbar_custom_background = 2131427594;
			
			// aapt resource value: 2131427595
			public const int test_toolbar_elevation = 2131427595;
			
			// aapt resource value: 2131427596
			public const int test_toolbar_surface = 2131427596;
			
			// aapt resource value: 2131427601
			public const int text_view_without_line_height = 2131427601;
			
			// aapt resource value: 2131427597
			public const int text_view_with_line_height_from_appearance = 2131427597;
			
			// aapt resource value: 2131427598
			public const int text_view_with_line_height_from_layout = 2131427598;
			
			// aapt resource value: 2131427599
			public const int text_view_with_line_height_from_style = 2131427599;
			
			// aapt resource value: 2131427600
			public const int text_view_with_theme_line_height = 2131427600;
			
			// aapt resource value: 2131427602
			public const int ToastView = 2131427602;
			
			// aapt resource value: 2131427603
			public const int toolbar = 2131427603;
			
			// aapt resource value: 2131427604
			public const int VaultItemAudioView = 2131427604;
			
			// aapt resource value: 2131427605
			public const int VaultItemFileView = 2131427605;
			
			// aapt resource value: 2131427606
			public const int VaultItemNoteView = 2131427606;
			
			// aapt resource value: 2131427607
			public const int VaultItemPhotoView = 2131427607;
			
			// aapt resource value: 2131427608
			public const int VaultLinkedItemListViewRow = 2131427608;
			
			// aapt resource value: 2131427609
			public const int VaultLinksView = 2131427609;
			
			// aapt resource value: 2131427610
			public const int VaultListViewRow = 2131427610;
			
			// aapt resource value: 2131427611
			public const int VaultManageLinkedItemListViewRow = 2131427611;
			
			// aapt resource value: 2131427612
			public const int VaultTagListViewRow = 2131427612;
			
			// aapt resource value: 2131427613
			public const int VaultTypeListItem = 2131427613;
			
			// aapt resource value: 2131427614
			public const int VaultView = 2131427614;
			
			// aapt resource value: 2131427615
			public const int FormsLayout = 2131427615;
			
			// aapt resource value: 2131427616
			public const int PageSignup = 2131427616;
			
			// aapt resource value: 2131427617
			public const int dashboard_view = 2131427617;
			
			// aapt resource value: 2131427618
			public const int finance_budget_view = 2131427618;
			
			// aapt resource value: 2131427619
			public const int finance_item_view = 2131427619;
			
			// aapt resource value: 2131427620
			public const int finance_overview = 2131427620;
			
			// aapt resource value: 2131427621
			public const int fragment_dialog_addbudget = 2131427621;
			
			// aapt resource value: 2131427622
			public const int fragment_dialog_addvaultitemaudio = 2131427622;
			
			// aapt resource value: 2131427623
			public const int fragment_dialog_invitationcode = 2131427623;
			
			// aapt resource value: 2131427624
			public const int fragment_dialog_pricing = 2131427624;
			
			// aapt resource value: 2131427625
			public const int fragment_dialog_selectitem = 2131427625;
			
			// aapt resource value: 2131427626
			public const int fragment_finance = 2131427626;
			
			// aapt resource value: 2131427627
			public const int fragment_recyclerview = 2131427627;
			
			// aapt resource value: 2131427628
			public const int fragment_schedule = 2131427628;
			
			// aapt resource value: 2131427629
			public const int fragment_tab_schedule = 2131427629;
			
			// aapt resource value: 2131427630
			public const int goal_tab_view = 2131427630;
			
			// aapt resource value: 2131427631
			public const int goals_view = 2131427631;
			
			// aapt resource value: 2131427632
			public const int inspiration_view = 2131427632;
			
			// aapt resource value: 2131427633
			public const int intro_view = 2131427633;
			
			// aapt resource value: 2131427634
			public const int item_schedule_event = 2131427634;
			
			// aapt resource value: 2131427635
			public const int item_schedule_head = 2131427635;
			
			// aapt resource value: 2131427636
			public const int login_view = 2131427636;
			
			// aapt resource value: 2131427637
			public const int page_home = 2131427637;
			
			// aapt resource value: 2131427638
			public const int profilesetup_view = 2131427638;
			
			// aapt resource value: 2131427639
			public const int tab_icon = 2131427639;
			
			// aapt resource value: 2131427640
			public const int tab_title = 2131427640;
			
			// aapt resource value: 2131427641
			public const int tasktableview_item = 2131427641;
			
			// aapt resource value: 2131427642
			public const int vault_view = 2131427642;
			
			// aapt resource value: 2131427643
			public const int view_action_bar_title = 2131427643;
			
			// aapt resource value: 2131427644
			public const int view_additem_audio = 2131427644;
			
			// aapt resource value: 2131427645
			public const int view_additem_file = 2131427645;
			
			// aapt resource value: 2131427646
			public const int view_additem_note = 2131427646;
			
			// aapt resource value: 2131427647
			public const int view_additem_photo = 2131427647;
			
			// aapt resource value: 2131427648
			public const int view_alert_logout_notifications = 2131427648;
			
			// aapt resource value: 2131427649
			public const int view_base = 2131427649;
			
			// aapt resource value: 2131427650
			public const int view_display_pdf = 2131427650;
			
			// aapt resource value: 2131427651
			public const int view_export_finance = 2131427651;
			
			// aapt resource value: 2131427652
			public const int view_forgotpassword = 2131427652;
			
			// aapt resource value: 2131427653
			public const int view_members = 2131427653;
			
			// aapt resource value: 2131427654
			public const int view_payment = 2131427654;
			
			// aapt resource value: 2131427655
			public const int view_select_vault_tags = 2131427655;
			
			// aapt resource value: 2131427656
			public const int view_settings = 2131427656;
			
			// aapt resource value: 2131427657
			public const int view_vault_item_audio = 2131427657;
			
			// aapt resource value: 2131427658
			public const int view_vault_item_file = 2131427658;
			
			// aapt resource value: 2131427659
			public const int view_vault_item_link = 2131427659;
			
			// aapt resource value: 2131427660
			public const int view_vault_item_note = 2131427660;
			
			// aapt resource value: 2131427661
			public const int view_vault_item_photo = 2131427661;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 2131492864
			public const int dashboard_action_menu = 2131492864;
			
			// aapt resource value: 2131492865
			public const int finance_action_menu = 2131492865;
			
			// aapt resource value: 2131492866
			public const int goals_action_menu = 2131492866;
			
			// aapt resource value: 2131492867
			public const int projects_action_menu = 2131492867;
			
			// aapt resource value: 2131492868
			public const int schedule_action_menu = 2131492868;
			
			// aapt resource value: 2131492869
			public const int tasks_action_menu = 2131492869;
			
			// aapt resource value: 2131492870
			public const int vault_action_menu = 2131492870;
			
			// aapt resource value: 2131492871
			public const int menu_dashboard = 2131492871;
			
			// aapt resource value: 2131492872
			public const int menu_finances = 2131492872;
			
			// aapt resource value: 2131492873
			public const int menu_goals = 2131492873;
			
			// aapt resource value: 2131492874
			public const int menu_projects = 2131492874;
			
			// aapt resource value: 2131492875
			public const int menu_schedule = 2131492875;
			
			// aapt resource value: 2131492876
			public const int menu_tasks = 2131492876;
			
			// aapt resource value: 2131492877
			public const int menu_vault = 2131492877;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class Raw {
			
			// aapt resource value: 2131623936
			public const int places_keep = 2131623936;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class Plurals {
			
			// aapt resource value: 2131558400
			public const int mtrl_badge_content_description = 2131558400;
			
			static Plurals() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Plurals() {
			}
		}
	}
}
#pragma warning restore 1591
