/*
 * Turns touch input into object motion. One finger drags to rotate in local space, and two fingers
 * pinch to move along local Z. The previous pair of touches is stored between frames so the change
 * in distance can be measured.
 */
using UnityEngine;
 
 //绕Y 左右旋转，绕X上下旋转 。
 //双指缩放 相当于局部前后移动，调用Translate 。
public class ScaleAndRotate : MonoBehaviour
{
    Touch oldTouch1;  //上次触摸点1(手指1) 
    Touch oldTouch2;  //上次触摸点2(手指2)
 
    //旋转赋值
    float rotationX = 0.0f;  
    float rotationY = 0.0f;
 
 
    //位置赋值
    float positionX = 0.0f;  
    float positionY = 0.0f;
    float positionZ = 0.0f;
 
    //旋转放大倍数
    float scaleRotationX = 5f;
    float scaleRotationY = 5f;
 
    //位置相对旋转 放大倍数
    float scalePositionX = 0.1f;
    float scalePositionY = 0.1f;
    float scalePositionZ = 1f;
 
    void Update()
    {
        //没有触摸点
        if (Input.touchCount <= 0)
        {
            return;
        }
        //单个手指滑动
        if (Input.touchCount == 1)
        {
            Touch t = Input.GetTouch(0); //获得触摸点
            Vector2 deltaPos = t.deltaPosition; //获取触摸点一段时间的位置
            // One degree per pixel of drag. Dragging right by 10 px turns −10° about local Y, and
            // vertical drag pitches about local X.
            transform.Rotate(Vector3.down * deltaPos.x , Space.Self);
            transform.Rotate(Vector3.right * deltaPos.y , Space.Self);
        }
        //两个手指滑动
        if (Input.touchCount < 2)
        {
            return;
        }
 
        //获得两个点，可以选择左右的
        Touch newTouch1 = Input.GetTouch(0);
        Touch newTouch2 = Input.GetTouch(1);
 
        //第2点刚开始接触屏幕，只记录，不做处理
        if (newTouch2.phase == TouchPhase.Began)
        {
            oldTouch2 = newTouch2;
            oldTouch1 = newTouch1;
            return;
        }
 
        //计算老的两点距离和新的两点间距离
        float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
        float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);
 
        //保存上一次的触摸点，下回计算用
        oldTouch1 = newTouch1;
        oldTouch2 = newTouch2;
 
        //两个距离之差，为正表示放大手势， 为负表示缩小手势
        float offset = newDistance - oldDistance;
        // Spreading the fingers by 50 px gives offset 50, which moves the object −0.5 along local
        // Z. Pinching moves it forward.
        transform.Translate(0, 0, -(offset / 100));
    }
}
