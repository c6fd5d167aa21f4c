/*
 * Keeps a doubly linked list of transforms laid out in a line in one direction, so a row of items
 * can scroll. Reset places every node from the head onward at fixed steps from Offset. Move shifts
 * a single node. MoveToLast moves the head to one step past the tail, and MoveToFirst moves the
 * tail to one step before the head. First and Last cache the ends and walk the links again once a
 * cached end is no longer an end.
 */
using UnityEngine;

	public class IceMoveItem
	{
		public int Id;
		public Transform Trans;
		public IceMoveItem Next = null;
		public IceMoveItem Prev = null;
		/// <summary>
		/// Height is the step between neighbours for UP and DOWN, and Width is the step for LEFT
		/// and RIGHT.
		/// </summary>
		public float Height;
		public float Width;
		public Vector3 Offset;
		public CommonEnum.DIR dir;
		/// <summary>
		/// Only Reset and DistroyAll write Count, and only on the node they are called on.
		/// </summary>
		public int Count;
		/// <summary>
		/// These caches are per node and checked on each read, so they may point at nodes that are
		/// no longer ends.
		/// </summary>
		private IceMoveItem _first;
		private IceMoveItem _last;
		/// <summary>
		/// Passing the previous node links this node after it, but the previous node's old Next
		/// loses its back link, so append only after a tail.
		/// </summary>
		public IceMoveItem(Transform trans, int id, float width, float height, Vector3 offset, CommonEnum.DIR dir = CommonEnum.DIR.DOWN,IceMoveItem Prev=null)
		{
			this.Trans = trans;
			this.Id = id;
			this.Height = height;
			this.Width = width;
			this.Offset = offset;
			this.dir = dir;
			this.Prev=Prev;
			if(Prev!=null){Prev.Next=this;}
		}
		/// <summary>
		/// 初始化节点坐标
		/// </summary>
		public void Reset()
		{
			// The walk starts at the head whichever node this is called on, and this node's dir,
			// sizes and Offset are used for every node. Example: DOWN, Height 100, Offset zero
			// gives y 0, -100, -200 and Count 3.
			IceMoveItem item = First;
			int i=0;
			while(item!=null){
				switch (dir)
				{
					case CommonEnum.DIR.DOWN:
						item.Trans.localPosition= new Vector3(0, i++ * -Height,0)+Offset;
						break;
					case CommonEnum.DIR.UP:
						item.Trans.localPosition=new Vector3(0,  i++ * Height, 0)+Offset;
						break;
					case CommonEnum.DIR.LEFT:
						item.Trans.localPosition=new Vector3(i++ * -Width, 0, 0)+Offset;
						break;
					case CommonEnum.DIR.RIGHT:
						item.Trans.localPosition=new Vector3(i++ * Width, 0, 0)+Offset;
						break;
				}
				item=item.Next;
			}
			Count=i;
		}
		/// <summary>
		/// 获取链表首节点
		/// </summary>
		public IceMoveItem First{
			get{
                // A cached head that has since gained a Prev, for example after MoveToFirst,
                // forces a new walk.
                if (_first == null || _first.Prev != null)
                {
                    //缓存首部节点
                    IceMoveItem item = this;
                    while (item.Prev != null) { item = item.Prev; }
                    _first = item;
                }
                return _first;
			}
		}
		/// <summary>
		/// 获取链表尾节点
		/// </summary>
		public IceMoveItem Last{
			get{
                if (_last == null || _last.Next != null)
                {
                    //缓存尾部节点
                    IceMoveItem item = this;
                    while (item.Next != null) { item = item.Next; }
                    _last = item;
                }
                return _last;
			}
		}
		/// <summary>
		/// 将此节点移动到尾部
		/// </summary>
		public void MoveToLast()
		{
			// Nothing happens unless this node is the head.
			if (this.Prev == null)//如果是首节点
			{
				if (Prev != null) { Prev.Next = Next; }
				if (Next != null) { Next.Prev = Prev; }
				// Last is read while Next still points into the list, so the walk reaches the real
				// tail.
				Prev=Last;
				Next=null;
				// The node goes one step past the old tail. For DOWN with Height 100, a tail at y
				// -200 puts this node at y -300.
				Vector3 localPosition = Prev.Trans.localPosition;
				switch (dir)
				{
					case CommonEnum.DIR.DOWN:	localPosition.y -= this.Height;break;
					case CommonEnum.DIR.UP:		localPosition.y += this.Height;break;
					case CommonEnum.DIR.LEFT:	localPosition.x -= this.Width;break;
					case CommonEnum.DIR.RIGHT:	localPosition.x += this.Width;break;
				}
				this.Trans.localPosition = localPosition;
				Prev.Next=this;
			}
		}
		/// <summary>
		/// 将此节点移动到首部
		/// </summary>
		public void MoveToFirst()
		{
			// Nothing happens unless this node is the tail.
			if (this.Next == null)
			{
				if (Prev != null) { Prev.Next = Next; }
				if (Next != null) { Next.Prev = Prev; }
				Next = First;
				Prev=null;
				// For DOWN with Height 100, a head at y 0 puts this node at y 100.
				Vector3 localPosition = Next.Trans.localPosition;
				switch (dir)
				{
					case CommonEnum.DIR.DOWN:	localPosition.y += this.Height; break;
					case CommonEnum.DIR.UP:		localPosition.y -= this.Height;break;
					case CommonEnum.DIR.LEFT:	localPosition.x += this.Width;break;
					case CommonEnum.DIR.RIGHT:	localPosition.x -= this.Width;break;
				}
				Trans.localPosition = localPosition;
				Next.Prev=this;
			}
		}
		/// <summary>
		/// 让此节点以指定速度移动
		/// </summary>
		/// <param name="speed">速度</param>
		public void Move(float speed)
		{
			// Transform.Translate moves in local space by default, and speed is a distance per
			// call with no frame-time scaling.
			switch (dir)
			{
				case CommonEnum.DIR.DOWN:
					Trans.Translate(Vector3.down*speed);
					break;
				case CommonEnum.DIR.UP:
					Trans.Translate(Vector3.up*speed);
					break;
				case CommonEnum.DIR.LEFT:
					Trans.Translate(Vector3.left*speed);
					break;
				case CommonEnum.DIR.RIGHT:
					Trans.Translate(Vector3.right*speed);
					break;
			}
		}
		/// <summary>
		/// 销毁
		/// </summary>
		public void Dispose()
		{
			// The neighbours are joined before the GameObject is destroyed, so the rest of the
			// list stays linked.
			if (Prev != null) { Prev.Next = Next;}
			if (Next != null) { Next.Prev = Prev; }
			Prev=Next=null;
			Object.Destroy(Trans.gameObject);
		}
		/// <summary>
		/// 销毁所有节点
		/// </summary>
		public void DistroyAll()
		{
			// The head's successor is disposed repeatedly until the head stands alone, and then
			// the head itself is disposed.
			IceMoveItem item=First,item2=First;
			while (item2.Next != null)
			{
				item2.Next.Dispose();
			}
			item.Dispose();
			Count=0;
		}
	}
