/*
 * Records a mouse-drawn stroke as LineRenderer segments under one parent object, then tests scene
 * objects against the shape it encloses. InitTouchLine must run first, since it creates the lists
 * and the parent and loads the segment prefab. Each GenerateTouchLine call samples the pointer and
 * stores the point in both world and screen space. It either chains a segment on from the previous
 * point or, in straight mode, redraws one segment from the first touch point. The screen-space
 * list is the polygon that IsBoundsInPolygon and IsPointInPolygon test. DestroyLineObjs and
 * ReleaseLineParams remove the segments and reset the stroke.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchLine 
{
	/// <summary>
	/// Screen-space copies of the accepted points; this list survives ReleaseLineParams unless
	/// clearPolygon is set, so containment can be tested after the lines are gone.
	/// </summary>
	private List<Vector3> screenPoints;
	private List<Vector3> linePoints;

	private const float initPos = -100f;
	/// <summary>
	/// A z equal to initPos marks lastPoint as unset, so the next sample starts a stroke instead of
	/// drawing from a stale point.
	/// </summary>
	private Vector3 lastPoint = new Vector3(0f, 0f, initPos);
	private float lineWidth = 0.03f;
	/// <summary>
	/// Only used to name segments and never reset, so names keep rising across strokes.
	/// </summary>
	private int lineSegIdx;
	public List<LineRenderer> lineRenderList;

	private Vector3 curPoint;
	private Vector3 initPoint;
	private bool isStraightLine;

	private GameObject lineOrigObj;
	private GameObject lineParentObj;

	public TouchLine()
	{

	}

	/// <summary>
	/// 画笔初始化
	/// </summary>
	public void InitTouchLine()
	{
		linePoints = new List<Vector3>();
		screenPoints = new List<Vector3>();
		lineRenderList = new List<LineRenderer>();
		lineParentObj = new GameObject("lineParent");
		lineOrigObj = Resources.Load("TouchLine/LineSegObj") as GameObject;
	}

	public void SetStraightLine(bool isStraight)
	{
		isStraightLine = isStraight;
	}

	public void SetFirstTouchPoint(Vector3 _vec)
	{
		initPoint = _vec;
	}

	/// <summary>
	/// Builds a two-vertex line from the prefab under the shared parent. With destroyObj set, every
	/// existing segment is removed first, which lets straight mode keep a single segment. That
	/// removal also unsets lastPoint, which GenerateTouchLine overwrites afterwards.
	/// </summary>
	public void GenerateLineSegment(Vector3 start, Vector3 end, bool destroyObj)
	{
		if(destroyObj)
		{
			DestroyLineObjs();	
		}

		GameObject tempLineObj = GameObject.Instantiate(lineOrigObj);
		tempLineObj.name = "LineSeg" + lineSegIdx;
		tempLineObj.transform.parent = lineParentObj.transform;
		tempLineObj.transform.rotation = lineParentObj.transform.rotation;
	
		LineRenderer lineRender = tempLineObj.GetComponent<LineRenderer>();
		lineRender.SetVertexCount(2);
		lineRender.SetWidth(lineWidth, lineWidth);
		lineRender.SetPosition(0, start);
		lineRender.SetPosition(1, end);
		lineRender.useWorldSpace = false;
		
		lineSegIdx ++;
		
		lineRenderList.Add(lineRender);
	}

	public void GenerateTouchLine()
	{
		curPoint = GetScreenToWorldPoint();

		// On the first sample after a reset, nothing is drawn or stored; the point only becomes
		// lastPoint.
		if(lastPoint.z != initPos)
		{
			float dis = Vector3.Distance(lastPoint, curPoint);

			// Moves of 0.01 units or less return early without updating lastPoint, so slow drags
			// build up: moves of 0.006 and 0.006 in x draw nothing, then one segment spanning
			// 0.012.
			if(dis > 0.01)
			{
				if(!isStraightLine)
				{
					// isStraightLine is false here, so earlier segments are kept and the stroke
					// grows.
					GenerateLineSegment(lastPoint, curPoint, isStraightLine);	
				}

				linePoints.Add(curPoint);
				screenPoints.Add(GetScreenPoint(curPoint));
			}
			else
			{
				return;
			}
		}
		// In straight mode the single segment is rebuilt from initPoint to the newest stored point
		// on every call, including calls that stored nothing new.
		if(isStraightLine && linePoints.Count != 0)
		{
			int index = linePoints.Count;
			GenerateLineSegment(initPoint, linePoints[index-1], isStraightLine);
		}
		
		lastPoint = curPoint;
	}

	/// <summary>
	///	将屏幕点转换为世界空间点
	/// </summary>
	/// <returns>The screen to world point.</returns>
	public  Vector3 GetScreenToWorldPoint()
	{
		// The camera's world z is passed as the distance from the camera along its view.
		return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, 
		                                                  Input.mousePosition.y,
		                                                  Camera.main.transform.position.z));
	}

	/// <summary>
	///	返回鼠标点击点的三维坐标点
	/// </summary>
	/// <returns>The phy world point.</returns>
	public Vector3 GetPhyWorldPoint()
	{
		Vector3 tempVec = Vector3.zero;

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); 

		RaycastHit hitInfo = new RaycastHit();

		// Without a hit within 10000 units this returns Vector3.zero, the same as a hit at the
		// origin.
		if (Physics.Raycast(ray, out hitInfo, 10000)) 
		{
			tempVec = hitInfo.point;
		}

		return tempVec;
	}

	/// <summary>
	///	将世界点转换为屏幕点
	/// </summary>
	/// <returns>The screen point.</returns>
	/// <param name="worldPoint">World point.</param>
	public static Vector3 GetScreenPoint(Vector3 worldPoint)
	{
	 	return Camera.main.WorldToScreenPoint(worldPoint);
	}

	/// <summary>
	///	返回点击点是否在包围盒中
	/// </summary>
	/// <returns><c>true</c>, if point in bounds was ised, <c>false</c> otherwise.</returns>
	/// <param name="_bounds">_bounds.</param>
	/// <param name="_point">_point.</param>
	public bool IsPointInBounds(Bounds _bounds, Vector3 _point)
	{
		bool isPoint = false;

		Vector3 minVec = _bounds.min;
		Vector3 maxVec = _bounds.max;

		Debug.Log("world_boundMin=" + _bounds.min + " world_boundMax=" + _bounds.max + "_point==" + _point);

		// Only x and z are compared, so height is ignored; points on an edge count as inside.
		if((_point.x >= minVec.x && _point.x <= maxVec.x)
			&& (_point.z >= minVec.z && _point.z <= maxVec.z))
		{
			isPoint = true;
		}
		return isPoint;
	}

	/// <summary>
	/// 返回点击点是否在矩形区域内
	/// </summary>
	/// <returns><c>true</c>, if point in rect was ised, <c>false</c> otherwise.</returns>
	/// <param name="_rect">_rect.</param>
	/// <param name="_point">_point.</param>
	public bool IsPointInRect(Rect _rect, Vector3 _point)
	{
		// Edges count as inside and z is ignored.
		if(_point.x >= _rect.xMin && _point.x <= _rect.xMax
			&& _point.y >= _rect.yMin && _point.y <= _rect.yMax)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	///	判断绘制的线条是否交叉
	/// </summary>
	/// <returns><c>true</c>, if lines was ised, <c>false</c> otherwise.</returns>
	public bool IsLinesClosed()
	{
		bool isClosed = false;

		// Each segment's axis-aligned bounds are shrunk to 90% and checked for overlap with every
		// other segment's bounds. This is a box-overlap test, not an exact crossing test. Because
		// j stops above 0, segment 0 is only ever the shrunk side.
		for(int i=0; i<lineRenderList.Count; i++)
		{

			Bounds lineBounds = lineRenderList[i].bounds;
			// Setting size keeps the centre, pulling every face in by 5% of the size.
			lineBounds.size *= 0.9f; 
			for(int j=lineRenderList.Count-1; j>0; j--)
			{
				Bounds compBounds = lineRenderList[j].bounds;
				if(lineBounds.Intersects(compBounds) && (i != j))
				{
					Debug.Log("find the lines closed111");
					isClosed = true;
					break;
				}
			}
			if(isClosed)
			{
				Debug.Log("find the lines closed222");
				break;
			}
		}

		
		return isClosed;
	}

	/// <summary>
	///	判断包围盒的最小点、最大点和中心点是否在封闭的线条内部
	/// </summary>
	public bool IsBoundsInPolygon(Bounds _bounds)
	{
		bool isBoundsIn = false;

		Vector3 minVec = GetScreenPoint(_bounds.min);
		Vector3 maxVec = GetScreenPoint(_bounds.max);
		Vector3 centerVec = GetScreenPoint(_bounds.center);

		// All three points must get a nonzero result from ShapeUtility; only the min and max
		// corners and the centre are tested, after projection to screen space.
		if(ShapeUtility.IsPointInPolygon(minVec, screenPoints, screenPoints.Count-1) != 0
			&& ShapeUtility.IsPointInPolygon(maxVec, screenPoints, screenPoints.Count-1) != 0
			&& ShapeUtility.IsPointInPolygon(centerVec, screenPoints, screenPoints.Count-1) != 0)
		{
			isBoundsIn = true;
		}

		return isBoundsIn;

	}

	public bool IsPointInPolygon(Vector3 _point)
	{
		bool isPointIn = false;

		// Projected to screen space so it matches the stored polygon.
		Vector3 tempVec = GetScreenPoint(_point);

		if(ShapeUtility.IsPointInPolygon(tempVec, screenPoints, screenPoints.Count-1) != 0)
		{
			isPointIn = true;
		}
		return isPointIn;

	}

	/// <summary>
	/// 销毁场景中line
	/// </summary>
	public void DestroyLineObjs()
	{
		// Unsetting lastPoint makes the next sample begin a new stroke.
		lastPoint.z = initPos;

		foreach(Transform child in lineParentObj.transform)
		{
			GameObject tempLineObj = child.gameObject;
			Component.Destroy(tempLineObj.GetComponent<LineRenderer>());
			GameObject.Destroy(tempLineObj);		
		}
		lineRenderList.Clear();
	}

	/// <summary>
	/// 释放画线参数
	/// </summary>
	public void ReleaseLineParams(bool clearPolygon)
	{
		// Clears world points and segment references, optionally the polygon, destroys the segment
		// objects and leaves straight mode.
		linePoints.Clear();
		lineRenderList.Clear();

		if(clearPolygon)
		{
			screenPoints.Clear();
		}
	
		DestroyLineObjs();

		isStraightLine = false;
	
	}
		
	/// <summary>
	///	获取Xmin索引值
	/// </summary>
	/// <returns>The X minVector index.</returns>
	private int GetXMinVectorIndex()
	{
		// Returns the first index with the smallest x; the list must not be empty. The other three
		// index helpers work the same way on x max, y min and y max.
		float minValue = screenPoints[0].x;
		int index = 0;
		for(int i=0; i<screenPoints.Count; i++)
		{
			if(screenPoints[i].x < minValue)
			{
				minValue = screenPoints[i].x;
				index = i;
			}
		}
		return index;
	}

	/// <summary>
	///	Xmax索引
	/// </summary>
	/// <returns>The X max vector index.</returns>
	private int GetXMaxVectorIndex()
	{
		float maxValue = screenPoints[0].x;
		int index = 0;
		for(int i=0; i<screenPoints.Count; i++)
		{
			if(screenPoints[i].x > maxValue)
			{
				maxValue = screenPoints[i].x;
				index = i;
			}
		}
		return index;
	}

	/// <summary>
	///	Ymin索引
	/// </summary>
	/// <returns>The Y minVector index.</returns>
	private int GetYMinVectorIndex()
	{
		float minValue = screenPoints[0].y;
		int index = 0;
		
		for(int i=0; i<screenPoints.Count; i++)
		{
			if(screenPoints[i].y < minValue)
			{
				minValue = screenPoints[i].y;
				index = i;
			}
		}
		return index;
	}

	/// <summary>
	/// Ymax索引
	/// </summary>
	/// <returns>The Y max vector index.</returns>
	private int GetYMaxVectorIndex()
	{
		float maxValue = screenPoints[0].y;
		int index = 0;
		
		for(int i=0; i<screenPoints.Count; i++)
		{
			if(screenPoints[i].y > maxValue)
			{
				maxValue = screenPoints[i].y;
				index = i;
			}
		}
		return index;
	}
	
	/// <summary>
	/// Gets the reverse point YZ.
	/// </summary>
	/// <returns>The reverse point YZ.</returns>
	/// <param name="_tempVec">_temp vec.</param>
	private Vector3 GetReversePointYZ(Vector3 _tempVec)
	{
		// Swaps y and z, so (1, 2, 3) becomes (1, 3, 2).
		return new Vector3(_tempVec.x, _tempVec.z, _tempVec.y);
	}
}
