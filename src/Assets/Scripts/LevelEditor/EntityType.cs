namespace Assets.Scripts.LevelEditor
{
	public enum EntityType : int
	{
		EnemySoldier = 0,//敌人
		EnemyHelicopter = 1,//敌方直升机
		EnemyCar = 2,//敌方坦克
		/// <summary>
		/// From here values continue implicitly, so Target is 16 and inserting renumbers later
		/// types.
		/// </summary>
		EnemyRPG,//RPG
		Player,//玩家
		PlayerCar,//玩家坦克
		PlayerHelicopter,//玩家直升机
		Hostage,//人质
		Friend,//士兵
		Barrel,//木桶
		ProtectZone,//守卫区域
		CrateL,//大箱子
		CrateS,//小箱子
		Tank,//教官坦克
		PreviewCamera,//镜头预览相机
		EnemySoldier2,//敌人2
		Target,//靶子
	}
}
