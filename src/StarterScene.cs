using UnityEngine;
using P31;
using Prime31.ZestKit;

public class StarterScene : GameScene {


}
