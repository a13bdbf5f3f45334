using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Repositories {

    /// <summary>
    /// Task repository for one user's artists: public methods change the locally stored user data
    /// through Save, and DoSync replays each queued change against the web service.
    /// </summary>
    class TaskRepository : BaseRepository, ITaskRepository, ISyncProvider {

        IUserRepository _UserRepository;

        public TaskRepository( IUserRepository userRepository )
        {
            _UserRepository = userRepository;
        }

        public async Task< IList< Models.Task > > GetTasks( string artistID ) {
            try {
                var user = await _UserRepository.GetUser( DataFetchType.ClientOrServer );
                return GetTaskList( user, artistID );
            }
            catch( Exception ) {
                // Any failure, including failing to load the user or a missing artist, gives an
                // empty list, so callers cannot tell an error from no tasks.
                return new List< Models.Task >();
            }
        }

        public async Task< Models.Task > CreateTask( string artistID, Models.Task task ) {
            try {
                task = await Save( _UserRepository, artistID, UpdateAction.Create,
                    ( user, obj ) => {
                        IList< Models.Task > tasks = GetTaskList( user, artistID );

                        tasks.Add( obj );
                    },
                    task );
                return task;
            } catch ( Exception ex ) {
                throw ex;
            }
        }

        async Task< Models.Task > PostTask( string artistID, Models.Task task ) {
            try {
                var result = await _RestClient.Post( GetUrl( string.Format( "/Artists/{0}/Tasks", artistID ) ),
                    await GetPostContent( task ) );

                task = await Deserialize< Models.Task >( result );

                return task;
            } catch ( Exception ex ) {
                throw ex;
            }
        }

        public async Task< Models.Task > EditTask( string artistID, Models.Task task ) {
            try {
                task = await Save( _UserRepository, artistID, UpdateAction.Update,
                    ( user, obj ) => {
                        IList< Models.Task > tasks = GetTaskList( user, artistID );

                        // find task with the same client id. This is probably an existing
                        // task that got updated and hasn't synced yet, so an edit was
                        // done on the updated task object before sync
                        var existingTask = tasks.FirstOrDefault(t => t.Equals( task.ID, task.ClientID ) );
                        // If no task matches, IndexOf(null) gives -1 and the indexer throws;
                        // EditTask then returns null instead of the task.
                        tasks[ tasks.IndexOf( existingTask ) ] = obj;
                    },
                    task );

                return task;
            } catch ( Exception ) {
                // Failures are reported as null rather than an exception, unlike CreateTask.
                return null;
            }
        }

        async Task< Tuple< Models.Task, SyncStatus > > PutTask( string artistID, Models.Task task ) {
            try {
                // if task ID in the sync item is null then this item was create 
                // offline and hasn't synced yet so take the ID from the sync dictionary
                if ( string.IsNullOrWhiteSpace( task.ID ) ) {
                    // Throws KeyNotFoundException if the create for this ClientID has not synced
                    // yet; that exception is rethrown to the caller.
                    task.ID = _SyncManager.CreatedIDs[ task.ClientID ];
                }

                var result = await _RestClient.Put(GetUrl(string.Format("/Artists/{0}/Tasks/{1}", artistID, task.ID)), await GetPostContent(task));

                var updatedTask = await Deserialize<Models.Task>(result);
                return new Tuple< Models.Task, SyncStatus >( updatedTask, SyncStatus.Success );
            }
            catch(SimpleHttpResponseException ex) {
                // On 409 the response body holds the server's current task; it is returned instead
                // of the local edit so the caller can store it.
                if (ex.StatusCode == System.Net.HttpStatusCode.Conflict) {
                    PublishSyncConflictError( "Task", task.Name );

                    var existingTask = await Deserialize< Models.Task>( ex.Content );
                    return new Tuple< Models.Task, SyncStatus >( existingTask, SyncStatus.Conflict );
                }
                else if (ex.StatusCode == System.Net.HttpStatusCode.NotFound) {
                    // the item was not found, send message to update the UI
                    PublishSyncNotFoundError( "Task", task.Name );

                    return new Tuple< Models.Task, SyncStatus >( null, SyncStatus.NotFound );
                }
                else {
                    throw;
                }
            }
            catch ( Exception ) {
                throw;
            }
        }

        public async Task< bool > DeleteTask( string artistID, string taskID ) {
            try {
                var user = await _UserRepository.GetUser( DataFetchType.ClientOrServer );
                // Matches taskID against both ID and ClientID, so a task created offline that has
                // no server ID yet can still be found by its client ID.
                var task = GetTaskList( user, artistID ).FirstOrDefault( t => t.Equals( taskID, taskID ) );
                if ( task != null ) {
                    task = await Save( _UserRepository, artistID, UpdateAction.Delete,
                        ( userObj, obj ) => {
                            IList< Models.Task > tasks = GetTaskList( userObj, artistID );

                            // find task with the same client id. This is probably an existing
                            // task that got updated and hasn't synced yet, so an edit was
                            // done on the updated task object before delete.
                            // In this case the delete should only succeed after the sync of
                            // the edited version which will have a non-null Task.ID
                            var existingTask = tasks.FirstOrDefault( t => t.Equals( task.ID, task.ClientID ) );
                            // Remove with a null match does nothing and returns false, so the list
                            // is left as it was.
                            tasks.Remove( existingTask );
                        },
                        task );

                    return true;
                }
                else {
                    // A task missing from local storage counts as already deleted, so the result
                    // is still true.
                    return true;
                }
            }
            catch( Exception ) {
                // Only exceptions give false; both a deleted task and a task not found give true.
                return false;
            }
        }

        async Task DeleteTask( string artistID, Models.Task task ) {
            try {
                // if task ID in the sync item is null then this item was create 
                // offline and hasn't synced yet so take the ID from the sync dictionary
                if ( string.IsNullOrWhiteSpace( task.ID ) ) {
                    task.ID = _SyncManager.CreatedIDs[ task.ClientID ];
                }

                await _RestClient.Delete( GetUrl( string.Format( "/Artists/{0}/Tasks/{1}", artistID, task.ID ) ) );
            }
            catch( SimpleHttpResponseException ex ) {
                // A 404 on delete is treated as success: the goal state, no task on the server,
                // already holds.
                if ( ex.StatusCode == System.Net.HttpStatusCode.NotFound ) {
                    // this is ok, seems some other user already deleted this resource
                }
                else {
                    throw;
                }
            }
            catch( Exception ) {
                throw;
            }
        }

        public async Task< Models.Task > LinkResource( string artistID, string taskID, string resourceID ) {
            try {
                // Linking goes straight to the server with no offline queue, so it fails when
                // offline and the local copy is changed only after the post succeeds.
                var task = await PostResource( artistID, taskID, resourceID );

                var user = await _UserRepository.GetUser( DataFetchType.ClientOrServer );
                IList< Models.Task > tasks = GetTaskList( user, artistID );

                // add the updated resource IDs to the local storage
                var existingTask = tasks.FirstOrDefault( t => t.ID == taskID );
                // The whole local task is replaced with the server response, which already carries
                // the new resource list.
                tasks[ tasks.IndexOf( existingTask ) ] = task;

                return task;
            }
            catch( Exception ) {
                throw;
            }
        }

        async Task< Models.Task > PostResource( string artistID, string taskID, string resourceID ) {
            try {
                var result = await _RestClient.Post( GetUrl( string.Format( "/Artists/{0}/Tasks/{1}/Resources", artistID, taskID ) ),
                    await GetPostContent( resourceID ) );

                var task = await Deserialize< Models.Task >( result );

                return task;
            } catch ( Exception ) {
                throw;
            }

        }

        public async Task< Models.Task > DeleteResourceLink( string artistID, string taskID, string resourceID ) {
            try {
                await DeleteResource( artistID, taskID, resourceID );

                var user = await _UserRepository.GetUser( DataFetchType.ClientOrServer );
                IList< Models.Task > tasks = GetTaskList( user, artistID );

                // remove the updated resource on the local storage
                var existingTask = tasks.FirstOrDefault( t => t.ID == taskID );
                // Throws NullReferenceException if no local task has this server ID, although the
                // server unlink has already happened.
                existingTask.ResourceIDs.Remove( resourceID );

                return existingTask;
            }
            catch( Exception ) {
                throw;
            }
        }

        async Task DeleteResource( string artistID, string taskID, string resourceID ) {
            try {
                await _RestClient.Delete( GetUrl( string.Format( "/Artists/{0}/Tasks/{1}/Resources/{2}", artistID, taskID, resourceID ) ) );
            }
            catch( Exception ) {
                throw;
            }
        }


        IList< Models.Task > GetTaskList( User user, string artistID = null ) {
            // First throws InvalidOperationException when the user has no artist with this ID;
            // GetTasks turns that into an empty list.
            return user.Artists.First( a => a.ID == artistID ).Tasks;
        }

        public async Task DoSync( SyncItem syncItem ) {
            var task = GetObject< Models.Task >( syncItem );

            Models.Task newTask = null;
            SyncStatus syncStatus = SyncStatus.Success;

            // check if the resource was updated (for new resources being offline,
            // the offline new resource ID would have been used).
            // use IDs of existing and synced resources
            if ( ! string.IsNullOrWhiteSpace( task.ProjectID ) 
                 && _SyncManager.CreatedIDs.ContainsKey( task.ProjectID ) ) {
                // A project created offline is stored under its client ID; this swaps in the
                // server ID recorded when that project synced, so the server gets a real
                // reference.
                task.ProjectID = _SyncManager.CreatedIDs[ task.ProjectID ];
            }

            if ( syncItem.UpdateAction == UpdateAction.Create ) {
                newTask = await PostTask( syncItem.ArtistID, task );

                // save newly added task into the sync ID dictionary
                await _SyncManager.AddCreatedID( task.ClientID, newTask.ID );
            }
            else if ( syncItem.UpdateAction == UpdateAction.Update ) {
                var putResult = await PutTask( syncItem.ArtistID, task );
                newTask = putResult.Item1;
                syncStatus = putResult.Item2;
            }
            else if ( syncItem.UpdateAction == UpdateAction.Delete ) {
                await DeleteTask( syncItem.ArtistID, task );
            }

            // Runs for every action, including a NotFound update where newTask is null;
            // SyncComplete receives that null.
            await SyncComplete( _UserRepository, syncItem, task, newTask, GetTaskList );

            // notify only if the sync did not succeed
            if ( syncStatus != SyncStatus.Success ) {
                if ( syncStatus == SyncStatus.Conflict ) {
                    // Only reached on Conflict, where newTask is the server copy read from the 409
                    // response body, so its ID is the server's ID.
                    _Messenger.Publish( new TasksUpdatedMessage( this ) { ClientID = task.ClientID, ID = newTask.ID } );
                }
                else if ( syncStatus == SyncStatus.NotFound ) {
                    _Messenger.Publish( new TasksUpdatedMessage( this ) );
                }
            }
        }

        public bool ShouldProcess( SyncItem syncItem, IEnumerable< SyncItem > remainingSyncItems ) {
            return ShouldProcess<Models.Task>( syncItem, remainingSyncItems );
        }
    }
}
