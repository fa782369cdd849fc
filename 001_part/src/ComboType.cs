/// <summary>
/// Combo kinds; environmental ones start at 20 and ComboDodge sits at 30.
/// </summary>
public enum ComboType
{
    Normal,
    PunchThree,
    StaffKick,
    RangedFinisher,
    SwordFinisher,
    HammerFinisher,
    BatLaunch,

    EnvironmentalKill = 20,
    EnvironmentalHit,

    ComboDodge = 30
}
