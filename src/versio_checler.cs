/*
 * This can be attached as a component, but its Start, Update and Main bodies are empty.
 */
using UnityEngine;
using System;

[Serializable]
public class versio_checler : MonoBehaviour {

public versio_checler()

{
}
public virtual void  Start (){

}

public virtual void  Update (){
}

public virtual void  Main (){
}
}
