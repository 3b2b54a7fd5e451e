/*
 * Groups the achievement identifiers as string constants on one static class, so callers use a
 * named field instead of a literal id when reporting achievement progress.
 */
using UnityEngine;

public static class Achievements
{
    public const string GOLCU = "YOUR_ACHIEVEMENT_ID_1";

    public const string GOL_KRALI = "YOUR_ACHIEVEMENT_ID_2";

    public const string GOL_SAMPIYONU = "YOUR_ACHIEVEMENT_ID_3";

    public const string KOLLEKSIYONCU_BRONZ = "YOUR_ACHIEVEMENT_ID_4";

    public const string KOLLEKSIYONCU_GUMUS = "YOUR_ACHIEVEMENT_ID_5";

    public const string KOLLEKSIYONCU_ALTIN = "YOUR_ACHIEVEMENT_ID_6";

    public const string FUTBOL_HAYRANI = "YOUR_ACHIEVEMENT_ID_7";

    public const string FUTBOL_DELISI = "YOUR_ACHIEVEMENT_ID_8";

    public const string FUTBOL_BAGIMLISI = "YOUR_ACHIEVEMENT_ID_9";

}
