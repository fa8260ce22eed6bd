/// <summary>
/// Enum of four engagement kinds, with NONE as the default zero value.
/// </summary>
public enum IAPEngagementType
{
    NONE,
    OVERLAY,
    END_CARD,
    AUTOMATIC
}
