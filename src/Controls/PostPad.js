// Client behaviour of the PostPad control: shows the board (CanvasUrl) at PostPadWidth x
// PostPadHeight; the visitor chooses a photo file (SelectText) and clicks the spot on the board
// (ChooseLocationText); the submit button posts the file back to the control's UniqueID with
// "UploadPostedPhoto|x|y|angle", showing WaitText; Cancel backs out.
Type.registerNamespace('OpenPhotoAlbum.Controls');

OpenPhotoAlbum.Controls.PostPad = function (element) {
    OpenPhotoAlbum.Controls.PostPad.initializeBase(this, [element]);
    this._location = null;
};

OpenPhotoAlbum.Controls.PostPad.prototype = {
    initialize: function () {
        OpenPhotoAlbum.Controls.PostPad.callBaseMethod(this, 'initialize');
        var element = this.get_element();
        this._board = this._add(element, 'div');
        this._board.style.position = 'relative';
        this._board.style.width = this._postPadWidth + 'px';
        this._board.style.height = this._postPadHeight + 'px';
        this._canvas = this._add(this._board, 'img');
        this._canvas.src = this._canvasUrl;
        this._canvas.width = this._postPadWidth;
        this._canvas.height = this._postPadHeight;
        this._marker = this._add(this._board, 'div');
        this._marker.style.cssText = 'position: absolute; width: 8px; height: 8px; margin: -4px 0 0 -4px; background: red; display: none';
        $addHandler(this._canvas, 'click', Function.createDelegate(this, this._choose));
        var bar = this._add(element, 'div');
        this._add(bar, 'span').appendChild(document.createTextNode(this._selectText + ' '));
        this._file = this._add(bar, 'input');
        this._file.type = 'file';
        this._file.name = this._uniqueID + '$file';
        this._hint = this._add(bar, 'span');
        this._hint.appendChild(document.createTextNode(' ' + this._chooseLocationText + ' '));
        this._submit = this._button(bar, this._submitButtonText, this._post);
        this._cancel = this._button(bar, this._cancelButtonText, this._reset);
        this._wait = this._add(bar, 'span');
        this._wait.appendChild(document.createTextNode(this._waitText));
        this._reset();
    },

    dispose: function () {
        $clearHandlers(this._canvas);
        $clearHandlers(this._submit);
        $clearHandlers(this._cancel);
        OpenPhotoAlbum.Controls.PostPad.callBaseMethod(this, 'dispose');
    },

    _add: function (parent, tag) {
        return parent.appendChild(document.createElement(tag));
    },

    _button: function (parent, text, action) {
        var button = this._add(parent, 'input');
        button.type = 'button';
        button.value = text;
        $addHandler(button, 'click', Function.createDelegate(this, action));
        return button;
    },

    _choose: function (e) {
        var bounds = Sys.UI.DomElement.getBounds(this._canvas);
        this._location = { x: e.clientX - bounds.x + document.documentElement.scrollLeft, y: e.clientY - bounds.y + document.documentElement.scrollTop };
        this._marker.style.left = this._location.x + 'px';
        this._marker.style.top = this._location.y + 'px';
        this._marker.style.display = '';
        this._submit.disabled = false;
    },

    _reset: function () {
        this._location = null;
        this._marker.style.display = 'none';
        this._submit.disabled = true;
        this._wait.style.display = 'none';
    },

    _post: function () {
        if (!this._location || !this._file.value) {
            return;
        }
        this._raise('OnClientRequestUploading');
        this._submit.disabled = true;
        this._wait.style.display = '';
        var form = this._file.form;
        this._field(form, '__EVENTTARGET').value = this._uniqueID;
        this._field(form, '__EVENTARGUMENT').value = 'UploadPostedPhoto|' + Math.round(this._location.x) + '|' + Math.round(this._location.y) + '|' + this._angle;
        form.submit();
        this._raise('OnClientPosted');
    },

    _field: function (form, name) {
        var field = form.elements[name];
        if (!field) {
            field = this._add(form, 'input');
            field.type = 'hidden';
            field.name = name;
        }
        return field;
    },

    _raise: function (name) {
        var handler = this.get_events().getHandler(name);
        if (handler) {
            handler(this, Sys.EventArgs.Empty);
        }
    },

    add_OnClientRequestUploading: function (handler) { this.get_events().addHandler('OnClientRequestUploading', handler); },
    remove_OnClientRequestUploading: function (handler) { this.get_events().removeHandler('OnClientRequestUploading', handler); },
    add_OnClientPosted: function (handler) { this.get_events().addHandler('OnClientPosted', handler); },
    remove_OnClientPosted: function (handler) { this.get_events().removeHandler('OnClientPosted', handler); },
    get_SubmitButtonText: function () { return this._submitButtonText; },
    set_SubmitButtonText: function (value) { this._submitButtonText = value; },
    get_UniqueID: function () { return this._uniqueID; },
    set_UniqueID: function (value) { this._uniqueID = value; },
    get_CancelButtonText: function () { return this._cancelButtonText; },
    set_CancelButtonText: function (value) { this._cancelButtonText = value; },
    get_WaitText: function () { return this._waitText; },
    set_WaitText: function (value) { this._waitText = value; },
    get_SelectText: function () { return this._selectText; },
    set_SelectText: function (value) { this._selectText = value; },
    get_ChooseLocationText: function () { return this._chooseLocationText; },
    set_ChooseLocationText: function (value) { this._chooseLocationText = value; },
    get_Angle: function () { return this._angle; },
    set_Angle: function (value) { this._angle = value; },
    get_CanvasUrl: function () { return this._canvasUrl; },
    set_CanvasUrl: function (value) { this._canvasUrl = value; },
    get_PostPadWidth: function () { return this._postPadWidth; },
    set_PostPadWidth: function (value) { this._postPadWidth = value; },
    get_PostPadHeight: function () { return this._postPadHeight; },
    set_PostPadHeight: function (value) { this._postPadHeight = value; }
};

OpenPhotoAlbum.Controls.PostPad.registerClass('OpenPhotoAlbum.Controls.PostPad', Sys.UI.Control);

if (typeof (Sys) !== 'undefined') { Sys.Application.notifyScriptLoaded(); }
