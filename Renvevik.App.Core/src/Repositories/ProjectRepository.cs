/*
 * Keeps each artist's projects inside the user object held by the user repository and mirrors
 * every change to a REST service. CreateProject, EditProject and DeleteProject change the local
 * list first through base.Save, passing a lambda that edits the artist's project list and an
 * UpdateAction. DoSync later replays a SyncItem against the server with POST, PUT or DELETE and
 * hands the result to SyncComplete. A project made offline has only a ClientID until its POST
 * returns a server ID. That ID is recorded in _SyncManager.CreatedIDs, which PUT and DELETE read
 * when ID is blank.
 */
using System;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Linq;
using System.Net;

namespace Renvevik.App.Core.Repositories
{
    class ProjectRepository : BaseRepository, IProjectRepository, ISyncProvider
    {
        private IUserRepository _UserRepository;

        public ProjectRepository(IUserRepository userRepository)
        {
            _UserRepository = userRepository;
        }

        /// <summary>
        /// The list returned is the artist's own Projects list, so changes to it change the cached
        /// user. Any failure, such as no artist with this ID, yields a new empty list.
        /// </summary>
        public async Task<IList<Project>> GetProjects(string artistID)
        {
            try
            {
                User user = await _UserRepository.GetUser();

                return GetProjectList(user, artistID);
            }
            catch (Exception)
            {
                return new List<Project>();
            }
        }

        public async Task<Project> CreateProject(string artistID, Project project)
        {
            try
            {
                // Save supplies the user and the project to the lambda, which appends the project
                // to this artist's list. The project Save returns is what the caller receives.
                project = await base.Save(_UserRepository, artistID,
                    UpdateAction.Create,
                    (user, obj) =>
                    {
                        IList<Project> projects = GetProjectList(user, artistID);
                        projects.Add(obj);
                    }
                    , project);

                return project;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sends the project to the artist's Projects collection and returns the server's copy,
        /// whose ID DoSync records against the ClientID.
        /// </summary>
        private async Task<Project> PostProject(string artistID, Project project)
        {
            try
            {
                string response = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Projects"), await GetPostContent(project));
                project = await Deserialize<Project>(response);

                return project;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<Project> EditProject(string artistID, Project project)
        {
            try
            {
                project = await base.Save(_UserRepository, artistID,
                    UpdateAction.Update,
                    (user, obj) =>
                    {
                        IList<Project> projects = GetProjectList(user, artistID);
                        // The stored entry is found by passing the project's ID and ClientID to
                        // Project.Equals. If nothing matches, IndexOf gives -1, the assignment
                        // throws, and EditProject returns null.
                        Project existingProject = projects.FirstOrDefault(p => p.Equals(project.ID, project.ClientID));
                        int index = projects.IndexOf(existingProject);
                        projects[index] = obj;
                    }
                    , project);

                return project;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async Task<Tuple<Project, SyncStatus>> PutProject(string artistID, Project project)
        {
            try
            {
                // A project created offline may still lack a server ID, so its ClientID is looked
                // up in the IDs recorded after earlier POSTs.
                if (string.IsNullOrWhiteSpace(project.ID))
                    project.ID = _SyncManager.CreatedIDs[project.ClientID];

                string response = await _RestClient.Put(GetUrl($"/Artists/{artistID}/Projects/{project.ID}"),
                    await GetPostContent(project));
                Project updatedProject = await Deserialize<Project>(response);

                return new Tuple<Project, SyncStatus>(updatedProject, SyncStatus.Success);
            }
            catch (SimpleHttpResponseException ex)
            {
                // On 409 the response body is read as the server's version and returned with
                // Conflict. On 404 a null project is returned with NotFound. Other statuses
                // propagate to DoSync.
                if (ex.StatusCode == HttpStatusCode.Conflict)
                {
                    PublishSyncConflictError("Project", project.Name);
                    Project existingProject = await Deserialize<Project>(ex.Content);
                    return new Tuple<Project, SyncStatus>(existingProject, SyncStatus.Conflict);
                }
                else if (ex.StatusCode == HttpStatusCode.NotFound)
                {
                    PublishSyncNotFoundError("Project", project.Name);
                    return new Tuple<Project, SyncStatus>(null, SyncStatus.NotFound);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<bool> DeleteProject(string artistID, string projectID, bool deleteTasks)
        {
            try
            {
                User user = await _UserRepository.GetUser();
                // projectID is passed as both the server ID and the client ID argument, so the
                // lookup works with either kind of ID.
                Project project = GetProjectList(user, artistID).FirstOrDefault(p => p.Equals(projectID, projectID));
                if (project != null)
                {
                    // The anonymous { deleteTasks } argument is what DoSync later reads as
                    // syncItem.Args.deleteTasks.
                    project = await base.Save(_UserRepository, artistID,
                        UpdateAction.Delete,
                        (user2, obj) =>
                        {
                            IList<Project> projects = GetProjectList(user2, artistID);
                            Project existingProject = projects.FirstOrDefault(p => p.Equals(project.ID, project.ClientID));
                            projects.Remove(existingProject);

                            // Tasks that point to the project are either removed or unlinked by
                            // setting ProjectID to null. ToList copies the matches first, so
                            // removing from tasks does not change the sequence being looped over.
                            IList<Models.Task> tasks = user2.Artists.First(a => a.ID == artistID).Tasks;
                            var projectTasks = tasks.Where(t => project.Equals(t.ProjectID, t.ProjectID)).ToList();
                            foreach (var task in projectTasks)
                            {
                                if (deleteTasks)
                                    tasks.Remove(task);
                                else
                                    task.ProjectID = null;
                            }
                        }
                        , project, new { deleteTasks });

                    return true;
                }
                else
                {
                    // A project that is not in the local list counts as already deleted, so the
                    // call still reports success.
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends DELETE with deleteTasks in the query. A 404 is swallowed, because a project the
        /// server no longer has needs no further work.
        /// </summary>
        private async Task DeleteProject(string artistID, Project project, bool deleteTasks)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(project.ID))
                    project.ID = _SyncManager.CreatedIDs[project.ClientID];

                await _RestClient.Delete(GetUrl($"/Artists/{artistID}/Projects/{project.ID}?deleteTasks={deleteTasks}"));
            }
            catch (SimpleHttpResponseException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                {

                }
                else
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// First throws when no artist has this ID. The default null only matches an artist whose
        /// ID is null. SyncComplete receives this method as its list accessor.
        /// </summary>
        private IList<Project> GetProjectList(User user, string artistID = null)
        {
            Artist artist = user.Artists.First(a => a.ID == artistID);
            return artist.Projects;
        }

        /// <summary>
        /// Runs one queued change against the server, then lets SyncComplete reconcile local data.
        /// Afterwards it announces any conflict or missing project.
        /// </summary>
        public async Task DoSync(SyncItem syncItem)
        {
            Project project = GetObject<Project>(syncItem);
            Project newProject = null;
            SyncStatus syncStatus = SyncStatus.Success;

            if (syncItem.UpdateAction == UpdateAction.Create)
            {
                newProject = await PostProject(syncItem.ArtistID, project);
                // Recording ClientID to server ID lets later Update or Delete items for this
                // project build their URLs.
                await _SyncManager.AddCreatedID(project.ClientID, newProject.ID);
            }
            else if (syncItem.UpdateAction == UpdateAction.Update)
            {
                var putResult = await PutProject(syncItem.ArtistID, project);
                newProject = putResult.Item1;
                syncStatus = putResult.Item2;
            }
            else if (syncItem.UpdateAction == UpdateAction.Delete)
            {
                // Args is read dynamically, so it must carry a deleteTasks bool for every Delete
                // item.
                bool deleteTasks = syncItem.Args.deleteTasks;
                await DeleteProject(syncItem.ArtistID, project, deleteTasks);
            }

            // Called for all three actions. For Delete, and for Update with NotFound, newProject
            // is null.
            await base.SyncComplete(_UserRepository, syncItem, project, newProject, GetProjectList);

            if (syncStatus != SyncStatus.Success)
            {
                if (syncStatus == SyncStatus.Conflict)
                {
                    // After a conflict, listeners learn the ClientID and the server ID of the
                    // version the server returned.
                    _Messenger.Publish<ProjectsUpdatedMessage>(new ProjectsUpdatedMessage(this) { ClientID = project.ClientID, ID = newProject.ID });
                }
                else if (syncStatus == SyncStatus.NotFound)
                {
                    _Messenger.Publish<ProjectsUpdatedMessage>(new ProjectsUpdatedMessage(this));
                }
            }
        }

        /// <summary>
        /// Delegates the decision, given the items still queued, to the generic base check for
        /// Project.
        /// </summary>
        public bool ShouldProcess(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems)
        {
            return base.ShouldProcess<Project>(syncItem, remainingSyncItems);
        }
    }
}
