// Stands in for the app's backend (not served here): starts the in-memory API where --urls says.
Renvevik.Api.ApiServer.Build(args).Run();
