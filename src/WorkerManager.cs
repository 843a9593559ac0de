/*
 * Keeps the builder workers in two static lists, free and engaged, and moves workers between them
 * as construction starts and stops. AddWorkerToStage finds or creates a worker, and StartBuilding
 * gives it the building as its target. StopBuilding and OnAttack send workers back to the
 * headquarter. NoWorkerDialog picks the upgrade closest to finishing and offers a gold speed-up
 * or, when available, a worker purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Worker manager.
/// </summary>
public class WorkerManager {

        /// <summary>
        /// StartBuilding moves a worker from the free list to the engaged one, and StopBuilding
        /// moves it back. OnAttack leaves both lists unchanged.
        /// </summary>
        private static List<WorkerBase> _freeWorkers = new List<WorkerBase>();
        private static List<WorkerBase> _engagedWorkers = new List<WorkerBase>();

        private static ObjectBase _bld_to_upgrade;
        private static ObjectBase headquarter = null;
        /// <summary>
        /// Held between NoWorkerDialog and the dialog callback so that speed_up_and_build can pass
        /// it to the queued request.
        /// </summary>
        private static SimpleDelegate _on_success;

        public static int InWorkCount {
            // Example: two engaged workers, one queued create of a class with stage_length 5, and
            // one queued upgrade of a zero-length class give 3.
            get { return _engagedWorkers.Count+workers_in_queue; }
        }

        /// <summary>
        /// Worker numbers who in queue.
        /// </summary>
        private static int workers_in_queue {
            get {
                int cnt = 0;
                Config.request_queue.with_commands("create",delegate(RequestData req) {
                    Baseclass bs = ObjectBase.class_baseclass_from_name(req.data["class"].ToString());
                    if (bs.stage_length>0)
                        ++cnt;
                });
                Config.request_queue.with_commands("upgrade",delegate(RequestData req) {
                    int obj_id = int.Parse(req.data["object_id"].ToString());
                    // Skipped if the queued object id is no longer in the field map.
                    ObjectBase obj;
                    if (Config.field._id_to_object.TryGetValue(obj_id, out obj) && obj && obj.base_class.stage_length>0)
                        ++cnt;
                });

                return cnt;
            }
        }
        
        /// <summary>
        /// Add the workers to stage.
        /// </summary>
        public static void AddWorkersToStage() {
                foreach (WorkerBase worker in _engagedWorkers) {
                        worker.startBuilding();
                }
        }

	private static bool add_object(UnitBase obj) {
		if (obj==null)
			return false;

		// Parents the object, loads its prefab and then initializes it, in that order. A null
		// object is refused with false.
		ParentManager.set_objects_parent(obj.transform);

		obj.load_prefab();
		
		obj.init();

		return true;
	}

        /// <summary>
        /// Adds the worker to stage.
        /// </summary>
        /// <param name='obj'>
        /// Object.
        /// </param>
        public static bool AddWorkerToStage(ObjectBase obj) {

                // Looks for the engaged worker already assigned to this building, or else the
                // first free one. A new worker is created only when neither exists.
                WorkerBase fWorker = FindWorkerByObject(obj);

                if (fWorker == null) {
                        // At the worker cap CreateObject returns null, and StartBuilding then
                        // finds no worker and changes nothing. The method returns true in every
                        // case.
                        fWorker = CreateObject(obj);
                }
                StartBuilding(obj);


                return true;
        }

        /// <summary>
        /// Creates the object.
        /// </summary>
        /// <returns>
        /// The object.
        /// </returns>
        private static WorkerBase CreateObject(ObjectBase obj) {
                // The engaged count is compared for equality with max_workers cast to int; free
                // workers are not counted.
                if (_engagedWorkers.Count == (int)Config.app_user.max_workers)
                        return null;


                WorkerBase worker = FindWorkerByObject(obj);

                if (worker == null) {
                        var w_class = DataListBase<ObjectsList,Baseclass>.get_by_id(SharedConfig.worker_id);
                        worker = (WorkerBase)w_class.get_new_instance();
                        // New workers appear two cells past the headquarter on y and join the free
                        // list, where StartBuilding picks them up.
                        worker.set_position(Headquarter.x,Headquarter.y+2);
                        add_object(worker);
                        _freeWorkers.Add(worker);
                }

                return worker;
        }

        public static void Reset() {
                foreach (WorkerBase worker in _engagedWorkers) {
                        // Destroys each engaged and free worker, empties both lists, releases
                        // their capacity and resets the user's used_workers to 0.
                        GameObject.DestroyImmediate(worker);
                }
                _engagedWorkers.Clear();
                _engagedWorkers.TrimExcess();
                Config.app_user.used_workers = 0;

                foreach (WorkerBase worker in _freeWorkers) {
                        GameObject.DestroyImmediate(worker);
                }
                _freeWorkers.Clear();
                _freeWorkers.TrimExcess();
        }


        /// <summary>
        /// Starts the building.
        /// </summary>
        /// <param name='build'>
        /// Build.
        /// </param>
        private static void StartBuilding(ObjectBase build) {
                WorkerBase worker = FindWorkerByObject(build);
                if (worker) {
                        worker.target = build;
                        worker.is_working = true;
                        worker.StartMoving();
                        worker._player = 1;
                        _freeWorkers.Remove(worker);

			// Adds the worker only when it isn't listed yet, since FindWorkerByObject may return a
			// worker already engaged on this building.
			if (_engagedWorkers.FindIndex(result => result == worker) == -1) {
                        	_engagedWorkers.Add(worker);
			}
                }
        }

	public static void OnAttack() {

		// Engaged workers stop working and head to the headquarter, which becomes their target,
		// but they stay in the engaged list.
		foreach (var worker in _engagedWorkers) {
			if (worker != null) {
				worker.is_working = false;
				worker.stop(true);
				worker.target = Headquarter;
				worker.StartMoving();
			}
		}
	}

        public static void StopBuilding(ObjectBase building) {
                WorkerBase worker = FindWorkerByObject(building);

                // FindWorkerByObject may fall back to a free worker, so the Contains check limits
                // this to the worker engaged on the building.
                if (worker != null && _engagedWorkers.Contains(worker)) {
                        _engagedWorkers.Remove(worker);
                        _freeWorkers.Add(worker);
                        worker.is_working = false;
                        worker.stop(true);
                        worker.target = Headquarter;
                        worker.StartMoving();
                }
        }

        public static void RemoveWorkerFromStage(WorkerBase worker) {
                worker.destroy();
                _freeWorkers.Remove(worker);
        }

        private static WorkerBase FindWorkerByObject(ObjectBase obj) {
                foreach (WorkerBase worker in _engagedWorkers) {
                        if (worker.target.id == obj.id) {
                                return worker;
                        }
                }

                WorkerBase freeWorker = null;

                // With no match, the first free worker is returned whatever the object, or null if
                // none is free.
                if (_freeWorkers.Count > 0) {
                        freeWorker = _freeWorkers[0];
                }

                return freeWorker;
        }

        public static ObjectBase Headquarter {
		get {
                        // Recomputed on every read. It takes the first entry cached under the "hg"
                        // tag, else the first field object whose type derives from
                        // HeadquarterBase, else null. The static field only holds the last result.
                        List<ObjectBase> bases = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE,"hg");
	                if (bases!=null && bases.Count>0) {
                                headquarter = bases[0];
                        }
                        else {
                                headquarter = null;
                        }
                        if (headquarter==null) {
				foreach (KeyValuePair<int,ObjectBase> row in Config.field._id_to_object) {
					if (row.Value.GetType().IsSubclassOf(typeof(HeadquarterBase))) {
						headquarter = row.Value;
						break;
					}
				}
                        }
                        return headquarter;
                }
        }

        public static void NoWorkerDialog(SimpleDelegate on_success) {
                float time_to_complete = Mathf.Infinity;
                _on_success = on_success;
                _bld_to_upgrade = null;
                foreach (KeyValuePair<int,ObjectBase> row in Config.field._id_to_object) {
                        // Picks the upgrading building with the smallest calced_end_time; a tie
                        // keeps the first one found.
                        if (row.Value.is_building && (row.Value as BuildingBase).is_upgrading && (row.Value as BuildingBase).calced_end_time < time_to_complete) {
                                _bld_to_upgrade = row.Value;
                                time_to_complete = _bld_to_upgrade.calced_end_time;
                        }
                }

                // With no building upgrading, no dialog is shown and on_success is not called.
                if (_bld_to_upgrade==null)
                        return;

                // Without a reward for the next worker, only the speed-up dialog is shown.
                // Otherwise the dialog also gets on_success as its on_worker_bought entry.
                if (!can_buy_worker) {
                        Hashtable dialog_config = new Hashtable();
                        dialog_config.Add("description",LanguageManager.get_key("speedup_production_dialog_desc",LanguageManager.get_key(_bld_to_upgrade.base_class.name)));
                        dialog_config.Add("title",LanguageManager.get_key("speedup_production_dialog_title"));
                        dialog_config.Add("callback",new SimpleDelegate(speed_up_and_build));
                        dialog_config.Add("building",_bld_to_upgrade as BuildingBase);
                        dialog_config.Add("icon",_bld_to_upgrade.base_class.shop_icon);
                        GenericBaseDialog<SpeedUpProductionDialog>.show_dialog(dialog_config);
                }
                else {
                        Hashtable dialog_config = new Hashtable();
                        dialog_config.Add("description",LanguageManager.get_key("speed_dialog_warning"));
                        dialog_config.Add("title",LanguageManager.get_key("speedup_production_dialog_title"));
                        dialog_config.Add("on_speed_callback",new SimpleDelegate(speed_up_and_build));
                        dialog_config.Add("on_worker_bought",_on_success);
                        dialog_config.Add("building",_bld_to_upgrade as BuildingBase);
                        dialog_config.Add("icon",_bld_to_upgrade.base_class.shop_icon);
                        GenericBaseDialog<SpeedAndBuyWorkerDialog>.show_dialog(dialog_config);
                }
                return;
        }

	private static void speed_up_and_build() {
		// Queues finish_build only while calced_end_time is positive. It prices the request
		// through get_gold_for_seconds and passes on_success to the queue.
		if (_bld_to_upgrade.calced_end_time>0)
			Config.request_queue.add_queued_command("finish_build", new Hashtable() {
				{"object_id", _bld_to_upgrade.id},
				{"gold", CostsManager.get_gold_for_seconds(_bld_to_upgrade.calced_end_time)}
			}, _on_success);
	}


        public static bool can_buy_worker {
                get {
                        return SharedConfig.workers.ContainsKey(next_worker_reward_name());
                }
        }

        public static string next_worker_reward_name() {
                // With max_workers at 2 the name is worker_3, which can_buy_worker looks up.
                return string.Format("worker_{0}",(int)Config.app_user.max_workers+1);
        }
}
