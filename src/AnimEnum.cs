/// <summary>
/// Three enums name animation states: GroupName and HostageGroupName by stance and outcome, and
/// AnimGroup by weapon-specific action.
/// </summary>
public enum GroupName:int
{
	/// <summary>
	/// Values follow declaration order from Crouch at 0, so StandIdle2 is 14.
	/// </summary>
	Crouch,
	CrouchDead,
	CrouchShot,
	CrouchHit,
	HideCrouch,
	Stand,
	StandDead,
	StandShot,
	StandHit,
	Walk,
	Run1,
	Run2,
	StandIdle0,
	StandIdle1,
	StandIdle2
}

public enum AnimGroup
{
	ShotM4,
	ShotAK,
	ShotG28,
	ShotPistol,
	AimShotM4 ,
	Aim,
	AimIdle,
	ReloadM4,
	ReloadAk,
	ReloadG28,
	ReloadPistol,
	Take01,
	Take02,
	Take03,
	TakePistol,
	TakeGrenade,
	Idle,
	IdlePistol,
	Run,
	Die,
	Walk,
	WalkPistol,
	GrenadeIdle,
	GrenadePullThrow,
	GrenadeWalk,
	GrenadePull,
	GrenadeThrow
};

public enum HostageGroupName
{
	CrouchDead,
	CrouchHit,
	CrouchIdle,
	StandDead,
	StandHit,
	StandIdle,
	StandRun,
	StandWalk
}
