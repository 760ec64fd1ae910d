/*
 * Static holder of string constants for one leaderboard and a set of achievements, looked up by
 * constant name elsewhere in the game. Each value repeats its constant's name in upper case with
 * an _ID suffix, with doubled underscores collapsed, for example achievement_credits__5000 maps to
 * ACHIEVEMENT_CREDITS_5000_ID. Because these are C# const fields, any assembly that uses them
 * keeps the value it was built with, so a changed ID needs those callers rebuilt.
 */
using System;

public static class GPachi
{
    /* Structure to access all resource ids */
    public const String leaderboard_highscores = "LEADERBOARD_HIGHSCORES_ID";
    public const String achievement_high_score = "ACHIEVEMENT_HIGH_SCORE_ID";
    public const String achievement_minerals__75 = "ACHIEVEMENT_MINERALS_75_ID";
    public const String achievement_epsilon = "ACHIEVEMENT_EPSILON_ID";
    public const String achievement_the_deep_dark = "ACHIEVEMENT_THE_DEEP_DARK_ID";
    public const String achievement_escape = "ACHIEVEMENT_ESCAPE_ID";
    public const String achievement_gamma = "ACHIEVEMENT_GAMMA_ID";
    public const String achievement_minerals__25 = "ACHIEVEMENT_MINERALS_25_ID";
    public const String achievement_credits__5000 = "ACHIEVEMENT_CREDITS_5000_ID";
    public const String achievement_credits__50000 = "ACHIEVEMENT_CREDITS_50000_ID";
    public const String achievement_credits__500000 = "ACHIEVEMENT_CREDITS_500000_ID";
    public const String achievement_minerals__150 = "ACHIEVEMENT_MINERALS_150_ID";
    public const String achievement_omega = "ACHIEVEMENT_OMEGA_ID";
    public const String achievement_delta = "ACHIEVEMENT_DELTA_ID";
}
