// Stand-in for CKFinder, the commercial file manager that no package registry serves.
// It offers only what the pages call, CKFinder.setupCKEditor(editor, basePath), and adds no file browser:
// CKEditor keeps its own dialogs without CKFinder's "Browse Server" buttons.
var CKFinder = {
    setupCKEditor: function (editor, basePath) {
    }
};
