using System;
using System.Collections.Generic;

namespace CALVITIA.DotNetClient
{
    /// <summary>
    /// <para> On 이벤트**와 request시 acknowledgement 기능 을 가능케 하는 class </para>
    /// </summary>
    public class CALVITIAEventManager : IDisposable
    {
        /// <summary>
        /// <para> CALVITIAEventManager 생성자 </para>
        /// </summary>
        public CALVITIAEventManager()
        {
            _callBackMap = new Dictionary<CALVITIAPackageType, List<Action<byte[]>>>();
            _eventMap = new Dictionary<string, List<Action<byte[]>>>();
        }

        /// <summary>
        /// <para> over-loaded function </para>
        /// <para> req=>ack ( req, ' arg1 ',cb  ) : call event and return 형식 </para>
        /// </summary>
        public void AddCallBack(CALVITIAPackageType type, Action<byte[]> callback)
        {
            // Duplicates are kept. A delegate added twice fires twice, in the order it was added.
            if (_callBackMap.ContainsKey(type))
            {
                _callBackMap[type].Add(callback);
            }
            else
            {
                _callBackMap.Add(type
                                , new List<Action<byte[]>> { callback }
                                );
            }
        }

        /// <summary>
        /// 이미 AddCallBack된 이벤트핸들러의 Delegate를 제거하는 함수
        /// </summary>
        /// <param name="type"> 이벤트 종류 </param>
        /// <param name="callback"> 이벤트 핸들러 델리게이트</param>
        public void DelCallBack(CALVITIAPackageType type, Action<byte[]> callback)
        {
            // List.Remove drops only the first equal delegate. A list emptied this way stays in
            // the map, and an absent delegate changes nothing.
            if (_callBackMap.ContainsKey(type))
            {
                _callBackMap[type].Remove(callback);
            }
        }

        /// <summary>
        /// 해당 이벤트 핸들러 종류의 Delegate 모두 다 지우는 함수
        /// </summary>
        /// <param name="type"> 이벤트 종류</param>
        public void DelAllCallBack(CALVITIAPackageType type)
        {
            // Drops the whole list, so the type no longer matches at all.
            if (_callBackMap.ContainsKey(type))
            {
                _callBackMap.Remove(type);
            }
        }

        /// <summary>
        /// 해당 이벤트 핸들러를 찾고, 이 핸들러와 연결된 델리게이트를 호출하는 함수
        /// </summary>
        /// <param name="type"> 이벤트 핸들러의 종류 </param>
        /// <param name="data"> 이벤트에서 필요한 데이터</param>
        public void InvokeCallBack(CALVITIAPackageType type, byte[] data)
        {
            if (!_callBackMap.ContainsKey(type))
                return;

            // Count is re-read on every pass, so callbacks added to this type during the loop also
            // run. An exception in one callback stops the rest.
            for (int i = 0; i < _callBackMap[type].Count; ++i)
            {
                _callBackMap[type][i].Invoke(data);
            }
        } 

        /// <summary>
        /// 이벤트 핸들러에 추가
        /// </summary>
        /// <param name="eventName"> 등록할 아벤치 이름 </param>
        /// <param name="callback"> 연결할 delegate </param>
        public void AddOnEvent(string eventName, Action<byte[]> callback)
        {
            List<Action<byte[]>> actions = null;
            // TryGetValue does a single lookup. Duplicate handlers are kept.
            if (_eventMap.TryGetValue(eventName, out actions))
            {
                actions.Add(callback);
            }
            else
            {
                actions = new List<Action<byte[]>>();
                actions.Add(callback);
                _eventMap.Add(eventName, actions);
            }
        }

        /// <summary>
        /// 이벤트 발생시 이벤트핸들러를 찾는 함수
        /// </summary>
        /// <param name="route"> 찾을 이벤트핸들러의 이름 </param>
        /// <param name="msg"> 이벤트에 필요한 데이터</param>
        public void InvokeOnEvent(string route, byte[] msg)
        {
            if (!_eventMap.ContainsKey(route))
                return;

            List<Action<byte[]>> actions = _eventMap[route];
            // This is a foreach over the live list. A handler that adds or removes a handler for
            // the same name makes the enumerator throw InvalidOperationException.
            foreach (var action in actions)
            {
                action.Invoke(msg);
            }
		}
		 
		/// <summary>
		/// 명시적 자원 반환의 구현부
		/// </summary>
		public void Dispose( )
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 해제해야 될 managed , unmanaged 자원에 대해 해제 작업을 진행하는 함수
        /// </summary>
        protected void Dispose(bool disposing)
        {
            // Both maps are cleared whatever the value of disposing, so a second call finds them
            // already empty.
            _callBackMap.Clear();
            _eventMap.Clear();
            return;
        }

        #region Private Members
        private Dictionary<CALVITIAPackageType, List<Action<byte[]>>> _callBackMap;
        private Dictionary<string, List<Action<byte[]>>> _eventMap;
        #endregion
    }
}
