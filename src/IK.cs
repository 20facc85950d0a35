/*
 * Lets the user drag scene objects picked by raycasts from cameraIK. With touches, each finger
 * that begins on a collider holds that object and moves it while the finger moves; without
 * touches, the left mouse button drags one object. Each move keeps the object's current depth from
 * the camera, so it slides in a plane parallel to the screen. getObject finds a child transform by
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class IK : MonoBehaviour
{
    private const int COUNT = 120;

    protected Animator avatar;

	public Camera cameraIK;		// 屏幕世界像素转换器

    /// <summary>
    /// Object held by the mouse; null when nothing is held.
    /// </summary>
    private Transform update;		// 被引用的物体

    /// <summary>
    /// Pairs a held transform with the touch finger that grabbed it, so later phases of that finger
    /// find it.
    /// </summary>
    public struct Effector      // 被记录的Transform组件
    {
        public Transform transform;
        public int fingerId;

        public Effector(Transform x, int i)
        {
            transform = x;
            fingerId = i;
        }
    }

    /// <summary>
    /// Holds at most one entry per transform, because a touch that begins on an object already held
    /// is ignored.
    /// </summary>
    List<Effector> effectors = new List<Effector>();


	// Use this for initialization
	void Start () 
    {
		avatar = GetComponent<Animator> ();			// 获取组件Animator
	}
	
	// Update is called once per frame
	void Update () 
	{
        RaycastHit hit;

        hit = new RaycastHit();

        // touch 
        if (Input.touchCount > 0)			// 当触碰到屏幕
        {
            for (int i = 0; i < Input.touchCount; ++i)		// 循环检查每个TOUCH
            {
				Touch touch = Input.GetTouch(i);		// 找到数组对应值
                if (touch.phase == TouchPhase.Began)                // 开始碰
                {
                    if (Physics.Raycast(cameraIK.ScreenPointToRay(touch.position), out hit))	// 如果这个射线检查到对应碰撞组件就为true
                    {
                        int index;
                        for (index = 0; index < effectors.Count; index++)
                        {
                            if (effectors[index].transform == hit.transform)	// 在记录数据中找所有物体 = 碰撞的原始物体，如果找到就 break了
                                break;
                        }
                        // The index equals Count only when the search found no match, so an object
                        // already held by another finger is not added twice.
                        if (index == effectors.Count) //如果执行到了数量外
                        {
							effectors.Add(new Effector(hit.transform,touch.fingerId));		// 添加到记录器中
                        }
                    }
                }

                //释放下降沿
                else if (touch.phase  == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    for (int j = 0; j < effectors.Count; j++)
                    {
                        if (effectors[j].fingerId == touch.fingerId)
                        {
                            // Only the first entry for the finger is removed; a finger adds at
                            // most one entry, in its Began phase.
                            effectors.RemoveAt(j);             // 移除记忆的组件
                            break;

                        }
                    }
                }

                else
                {
                    // Moved and Stationary touches both reach this branch, so a held object is
                    // repositioned every frame while its finger is down.
                    for (int k = 0; k < effectors.Count; k++)
                    {
                        if (effectors[k].fingerId == touch.fingerId)	// 如果移动检测到Fingle ID 
                        {
                            Vector3 tmp = touch.position;				// TMP为坐标
                            // Taking z from the object's current screen position keeps its
                            // distance from the camera unchanged, so ScreenToWorldPoint places it
                            // under the finger at the same depth.
                            tmp.z = cameraIK.WorldToScreenPoint(effectors[k].transform.position).z;	//隐射检测的Z轴置于 碰撞组件的Z轴
							effectors[k].transform.position = cameraIK.ScreenToWorldPoint(tmp);		// 换算成世界坐标真实位置

                            break;
                        }
                    }


                }
            }
        }
        
        else
        {
            // down
			if (Input.GetMouseButtonDown(0))        // 检测鼠标点击
            {
				if (Physics.Raycast(cameraIK.ScreenPointToRay(Input.mousePosition), out hit))	// 检测点击是否点击到对应的碰撞体
                {
                    // A press that hits nothing leaves the previous value, which is already null
                    // after the last release.
                    update = hit.transform;         // 记录被点击的物体
                }
            }// up
			else if (Input.GetMouseButtonUp(0))     // 如果点击的物体弹起
            {
				update = null;
            }

			// GetMouseButton is also true on the press frame, so the object jumps under the cursor
			// immediately.
			if (null != update && Input.GetMouseButton(0))      // 当物体存在 拖动的时候
			{
				Vector3 tmp = Input.mousePosition;      // 坐标等于鼠标位置
				tmp.z = cameraIK.WorldToScreenPoint(update.position).z;
				update.position = cameraIK.ScreenToWorldPoint(tmp);     // 给鼠标转化成世界坐标
			}
        }
	}

    /// <summary>
    /// 找子集
    /// </summary>
    Transform  getObject(string name)
    {
        // GetComponentsInChildren includes this object's own transform and, by default, only
        // active children; the first name match in that order is returned, or null if none.
        Transform[] childs = GetComponentsInChildren<Transform>();      // 获取所有子集的Transform

        foreach (Transform chs in childs)
        {
            if (chs.name == name)
            {
                return chs;
            }
        }
        return null;
    }

}
