/*
 * Loads a car model by id from Resources, taking the mesh and material stored under that id and
 * the size from the mesh's bounds; Awake keeps the instance in inst.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    //小车模型管理
    public class ModelManager : MonoBehaviour
    {
        public static ModelManager inst = null;

        void Awake()
        {
            inst = this;
        }

        public ModelData LoadModel(int modelID)
        {
            var modelData = new ModelData();
            modelData.mesh = Resources.Load<Mesh>("Models/Car" + modelID);
            modelData.Material = Resources.Load<Material>("Materials/Car" + modelID);
            modelData.size = modelData.mesh.bounds.size;
            return modelData;
        }
    }
}
