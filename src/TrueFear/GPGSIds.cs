/*
 * Holds a flat set of achievement identifier strings as compile-time constants, so calling code
 * can name each achievement through a field instead of repeating the literal. The class has no
 * methods, no state and no required call order, and each field is read directly by name.
 */
namespace TrueFear
{
    /// <summary>
    /// Being static, the class cannot be instantiated, and every member is a const string. Each
    /// value is therefore copied into its call sites at compile time, so an edited value takes
    /// effect only after the dependent code is recompiled.
    /// </summary>
    public static class GPGSIds
    {
        /// <summary>
        /// Fields that share a stem with suffixes i, ii, iii and so on are scattered through the
        /// class rather than kept together. For example, achievement_if_you_want_it_done_i through
        /// _iii sit far apart, so search by the full stem when adding or renaming one.
        /// </summary>
        public const string achievement_if_you_want_it_done_ii = "ACHIEVEMENT_ID_IF_YOU_WANT_IT_DONE_II";

        public const string achievement_sharpsighted_ii = "ACHIEVEMENT_ID_SHARPSIGHTED_II";

        public const string achievement_collector_i = "ACHIEVEMENT_ID_COLLECTOR_I";

        public const string achievement_eye_for_details_iii = "ACHIEVEMENT_ID_EYE_FOR_DETAILS_III";

        public const string achievement_hooked_iii = "ACHIEVEMENT_ID_HOOKED_III";

        public const string achievement_what_really_happened_i = "ACHIEVEMENT_ID_WHAT_REALLY_HAPPENED_I";

        public const string achievement_dont_listen_to_dolls_ii = "ACHIEVEMENT_ID_DONT_LISTEN_TO_DOLLS_II";

        public const string achievement_eye_for_details_ii = "ACHIEVEMENT_ID_EYE_FOR_DETAILS_II";

        public const string achievement_dolls_lie = "ACHIEVEMENT_ID_DOLLS_LIE";

        public const string achievement_patience_is_a_virtue_ii = "ACHIEVEMENT_ID_PATIENCE_IS_A_VIRTUE_II";

        public const string achievement_hooked_i = "ACHIEVEMENT_ID_HOOKED_I";

        public const string achievement_collector_ii = "ACHIEVEMENT_ID_COLLECTOR_II";

        public const string achievement_if_you_want_it_done_i = "ACHIEVEMENT_ID_IF_YOU_WANT_IT_DONE_I";

        public const string achievement_survivor_iii = "ACHIEVEMENT_ID_SURVIVOR_III";

        public const string achievement_yes_you_can = "ACHIEVEMENT_ID_YES_YOU_CAN";

        /// <summary>
        /// achievement_eye_for_details has the longest run of suffixed fields, from i through v.
        /// Every other suffixed stem in the class stops at iii.
        /// </summary>
        public const string achievement_eye_for_details_iv = "ACHIEVEMENT_ID_EYE_FOR_DETAILS_IV";

        public const string achievement_supermind = "ACHIEVEMENT_ID_SUPERMIND";

        public const string achievement_respect_is_everything = "ACHIEVEMENT_ID_RESPECT_IS_EVERYTHING";

        public const string achievement_hooked_ii = "ACHIEVEMENT_ID_HOOKED_II";

        public const string achievement_sharpsighted_iii = "ACHIEVEMENT_ID_SHARPSIGHTED_III";

        public const string achievement_how_do_you_do_it_iii = "ACHIEVEMENT_ID_HOW_DO_YOU_DO_IT_III";

        public const string achievement_what_really_happened_iii = "ACHIEVEMENT_ID_WHAT_REALLY_HAPPENED_III";

        public const string achievement_discover_the_truth = "ACHIEVEMENT_ID_DISCOVER_THE_TRUTH";

        public const string achievement_how_do_you_do_it_ii = "ACHIEVEMENT_ID_HOW_DO_YOU_DO_IT_II";

        public const string achievement_enter_the_asylum = "ACHIEVEMENT_ID_ENTER_THE_ASYLUM";

        public const string achievement_eye_for_details_v = "ACHIEVEMENT_ID_EYE_FOR_DETAILS_V";

        public const string achievement_dont_listen_to_dolls_iii = "ACHIEVEMENT_ID_DONT_LISTEN_TO_DOLLS_III";

        public const string achievement_how_do_you_do_it_i = "ACHIEVEMENT_ID_HOW_DO_YOU_DO_IT_I";

        public const string achievement_what_really_happened_ii = "ACHIEVEMENT_ID_WHAT_REALLY_HAPPENED_II";

        public const string achievement_dont_listen_to_dolls_i = "ACHIEVEMENT_ID_DONT_LISTEN_TO_DOLLS_I";

        public const string achievement_boss = "ACHIEVEMENT_ID_BOSS";

        public const string achievement_collector_iii = "ACHIEVEMENT_ID_COLLECTOR_III";

        public const string achievement_eye_for_details_i = "ACHIEVEMENT_ID_EYE_FOR_DETAILS_I";

        public const string achievement_patience_is_a_virtue_iii = "ACHIEVEMENT_ID_PATIENCE_IS_A_VIRTUE_III";

        public const string achievement_patience_is_a_virtue_i = "ACHIEVEMENT_ID_PATIENCE_IS_A_VIRTUE_I";

        public const string achievement_if_you_want_it_done_iii = "ACHIEVEMENT_ID_IF_YOU_WANT_IT_DONE_III";

        public const string achievement_survivor_ii = "ACHIEVEMENT_ID_SURVIVOR_II";

        public const string achievement_survivor_i = "ACHIEVEMENT_ID_SURVIVOR_I";

        public const string achievement_sharpsighted_i = "ACHIEVEMENT_ID_SHARPSIGHTED_I";

        /// <summary>
        /// Each value is ACHIEVEMENT_ID_ followed by the upper-cased field name minus its
        /// achievement_ prefix; for example, achievement_boss maps to ACHIEVEMENT_ID_BOSS. No two
        /// fields share a value, and the compiler checks neither that pattern nor uniqueness.
        /// </summary>
        public const string achievement_what_happened_later = "ACHIEVEMENT_ID_WHAT_HAPPENED_LATER";
    }
}
