/*
 * Generic base that gives each MonoBehaviour subclass T one shared static reference: Instance
 * searches the loaded scene for a T on first use and caches it, and OnDestroy clears the cache so
 * that a later access searches again.
 */
using UnityEngine;

/// <summary>
/// Singleton Design Pattern Class
/// 디자인 패턴 중 하나인 싱글톤 Singleton 클래스
/// 클래스의 유일한 객체를 생성하기 위해 T라는 제네릭타입을 정의하여 클래스를 상속받을 때
/// 이를 상속받는 자식클래스가 어떠한 타입인지 알 수 있다
/// </summary>
/// 
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    // instance변수를 만들어 이 변수에 객체를 저장함
    // static을 붙이는 이유는 객체 하나가 생성되면 유일성을 유지하기 위함
    protected static T _instance;

    // static 프로퍼티를 만들어 이 클래스에 원하는 곳에서 객체에 접근 할 수 있도록 함
    // 객체가 없으면 클래스 이름으로 탐색하여 객체 참조 T타입 유니티 API는 오브젝트 타입으로 인식하고 있으므로 corvert해줘야한다
    public static T Instance
    {
        get
        {
            // 만약 값을 가져오는 프로퍼티인 겟에서 인스턴스 변수가 비어 있다면
            // 씬 전체에서 해당 타입의 오브젝트를 찾아 인스턴스 변수에 할당한다.
            // 씬 전체에서 찾아야하기 때문에 TFindObjectOfType()을 사용한다.
            if( _instance == null ) {
                // When no active T exists, the search yields null, so Instance returns null and
                // repeats the search on each later access.
                _instance = FindObjectOfType(typeof( T )) as T;
            }
            return _instance;
        }
    }

    // 클래스 이름으로 생성된 객체를 찾아야하기 때문에 스태릭을 썻다
    // instance변수에 객체가 없다면 Instance프로퍼티를 거치기 때문에 문제가 없겠지만
    // instance변수에 객체가 있다면 프로퍼티를 거치지 않아 쓰레기값이 남아있을 수 있기 때문에 null처리 해주었다
    protected virtual void OnDestroy()
    {
        _instance = null;
    }
}
