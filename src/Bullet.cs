/*
 * Moves a projectile toward its target at MoveSpeed per second; on arrival it applies AttackForce
 * through physicsAttack to a living Monster, calls the parent's executeAbility for the 子弹击中触发
 * scene with that monster, then destroys itself.
 */
using UnityEngine;

public class Bullet:Unit
{
    public Vector3 startPosition;
    public Vector3 targetPosition;
    public Unit parent;
    public Bullet()
    { 
    }

    void Start() {
        var c=Camera.main.gameObject;

        MoveSpeed = 8;
    }

    void Update()
    {
        // This also covers a missing shooter, so the bullet vanishes mid-flight without dealing
        // damage.
        if (target==null||parent==null)//target已经死亡，销毁
        {
            Destroy(this.gameObject);
            return;
        }
        this.gameObject.transform.position = Vector3.MoveTowards(this.transform.position, target.transform.position, Time.deltaTime * MoveSpeed);
        // MoveTowards returns exactly the target position once the remaining distance fits in one
        // step, so this equality is reached.
        if (this.gameObject.transform.position.Equals(target.transform.position))
        {
            //销毁，判断目标是否还存活，存活，对其进行伤害处理
            if (target!=null)
            {
                Monster monster=target.GetComponent<Monster>();
                if (!monster.isDie)
                {
                    monster.physicsAttack(AttackForce, parent);
                    object[] objs = new object[1] {monster};
                    parent.executeAbility(TriggerScene.子弹击中触发, objs);//技能处理
                }
            }
            Destroy(this.gameObject);

        }
    }
}
