using UnityEngine;

namespace TELVEZO
{
    //stat script controller , handles damage on a black board for an object and its children
    public class ObjectStatBlackboard : ObjectStat
    {

    }
}
