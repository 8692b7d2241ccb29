using Assets.Scripts.LevelEditor;

namespace Assets.Scripts.LevelEditor
{
	//行为事件类型
	public enum BfEventType
	{
		/// <summary>
		/// Implicit values from 0 make WalkAndAttack 15, and inserting renumbers later events.
		/// </summary>
		Walk,//移动
		Run,//奔跑
		Attack,//攻击
		Delay,//延时
		WaitSignal,//等待信号

		Aim,//掩体点瞄准

		RunAndAttack,//奔跑并瞄准

		MissionFail,//任务失败
		MissileAttack,//导弹攻击

		Crouch,//下蹲
		Stand,//起立
		SubEvent,//触发子事件

		TransformTo,//转移位置
		StopAttack,//停止攻击
		CrouchHide,//蹲下躲避
		WalkAndAttack,//行走射击
	}
}
