/// <summary>
/// The skin achievements. Values run from 4, the first skin that they unlock, in the order that
/// SkinAchievementManager reads them.
/// </summary>
public enum SkinChallenge
{
    TwoLevelsWitoutFail = 4,
    TenAccelerators,
    BonusLevelWithoutTouch,
    OneBounceOnly,
    FiveBonusLevels,
    ThirtyLevel,
    UpsideDown,
    SixFloors
}
