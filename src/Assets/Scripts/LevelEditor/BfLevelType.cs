namespace Assets.Scripts.LevelEditor
{
	/// <summary>
	/// Positional values: KillAllEnemy is 0 and TrainHP is 9, so new goals go at the end.
	/// </summary>
	public enum LevelType : int  
	{
		KillAllEnemy,//消灭所有敌人
		KillSpecificEnemy,//击败指定敌人
		EliminateEscapeVehicle,//阻止车辆逃跑
		EliminateAttackVehicle,//击毁攻击车辆
		ProtectAndKillAllEnemy,//护送小车并击杀敌人
		ProtectVehicle,//护送小车
		StopEnemy,//击败特定敌人
		TargetScore,//靶场得分
		ZombieMode,//僵尸模式
		TrainHP,//训练模式-展示玩家血量
	}

	//特定目标应该完成的关卡任务
	public enum TargetMission
	{
		Kill = 0,//必须击杀
		CannotKill = 1,//禁止击杀
		Protect = 2,//应该保护
		Uncare = 3//应该忽略（死活都行）
	}

}
